// Stand-in for NGUI's AnimationOrTween namespace: the play direction used by UIPlayTween.
namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Forward = 1 }
}
