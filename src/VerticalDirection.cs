// WorldManager: the exit lies (int)Vertical * 20 above the segment; down pitches the next segment nose-down.
public enum VerticalDirection
{
	forward = 0,
	up = 1,
	down = -1
}
