/// <summary>
/// The head-name label of an actor: a UILabel made at run time (ActorManager).
/// </summary>
public class UIDynLabel : UILabel
{
}
