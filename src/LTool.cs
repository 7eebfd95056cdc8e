/*
 * Small maths helpers.
 */
public class LTool
{
	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}
}
