// WorldManager.ConnectionPosition puts a North exit at the segment's local +z and East at +x,
// so East is the right turn (+90 yaw) when running north; North/South fall in (int)Direction / 2 == 0.
public enum WorldDirection
{
	North = -1,
	South = 1,
	East = -2,
	West = 2
}
