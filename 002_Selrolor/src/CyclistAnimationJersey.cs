/// <summary>The jersey layer of a rider's animation, played along with the main one.</summary>
public class CyclistAnimationJersey : CyclistAnimationMain
{
}
