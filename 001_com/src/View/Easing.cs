/*
 * Quadratic ease-out: t = time/duration becomes t*(2-t), so t = 0.5 gives 0.75.
 */
namespace View
{
	public class Easing
	{
		public static float OutQuad(float time, float duration)
		{
			time /= duration;
			return time * (2f - time);
		}
	}
}
