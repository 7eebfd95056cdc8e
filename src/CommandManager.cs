/*
 * Takes the player's input: hands commands to the player's RoleController and keeps the state of
 * the attack button and the joystick.
 */
public class CommandManager
{
	private static CommandManager mInstance;

	private bool mAttackPressed;

	private bool mJoyStickDown;

	public static CommandManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new CommandManager();
		}
		return mInstance;
	}

	public void SendCommand(int cmd)
	{
		RoleManager.Instance.GetPlayer().SendCommand(cmd);
	}

	public void SetAttackPressed(bool pressed)
	{
		mAttackPressed = pressed;
	}

	public bool GetJoyStickDown()
	{
		return mJoyStickDown;
	}

	public void SetJoyStickDown(bool down)
	{
		mJoyStickDown = down;
	}
}
