/// <summary>
/// Contract for a fighter: facing, named-animation playback at a given speed, size and
/// SpriteActInfo.
/// </summary>
public interface ActorFighter
{
	bool IsLeft();
	bool IsPlaying();
	void PlayAni(string strAniName, float speed);
	void SetIsLeft(bool isLeft);
	
	float GetHeight();
	float GetWidth();
	SpriteActInfo GetActInfo();
}
