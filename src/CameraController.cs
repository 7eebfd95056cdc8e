/*
 * The component on the fight camera: Shake moves the camera by up to the given amount on each
 * frame for the given time, then puts it back where it was.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public static CameraController Instance;

	private Vector3 mPosition;

	private float mAmount;

	private float mShakeTime;

	void Awake()
	{
		Instance = this;
	}

	// The name only labels the shake.
	public void Shake(string name, float amount, float time)
	{
		if (mShakeTime <= 0)
		{
			mPosition = transform.localPosition;
		}
		mAmount = amount;
		mShakeTime = time;
	}

	void Update()
	{
		if (mShakeTime <= 0)
		{
			return;
		}
		mShakeTime -= Time.deltaTime;
		transform.localPosition = mPosition;
		if (mShakeTime > 0)
		{
			transform.localPosition += new Vector3(Random.Range(-mAmount, mAmount), Random.Range(-mAmount, mAmount), 0);
		}
	}
}
