/*
 * The game's global settings and fight flags: the effect level (1 to 3; trails show at 2 and 3),
 * whether the game is paused and whether the fight is over.
 */
public class IHelp
{
	private static int mEffect = 3;

	private static bool mGamePause;

	private static bool mFightOver;

	public static int GetEffect()
	{
		return mEffect;
	}

	public static void SetEffect(int effect)
	{
		mEffect = effect;
	}

	public static bool GetGamePause()
	{
		return mGamePause;
	}

	public static void SetGamePause(bool pause)
	{
		mGamePause = pause;
	}

	public static bool GetFightOver()
	{
		return mFightOver;
	}

	public static void SetFightOver(bool over)
	{
		mFightOver = over;
	}
}
