/// <summary>
/// Resources paths of the icon prefabs spawned over interactable objects: each name is the path.
/// </summary>
public enum IconPath
{
	PickUpIcon,
	SleepIcon
}
