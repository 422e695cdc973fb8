// Stand-in for NGUI's UISprite: a widget that keeps its fill amount (progress bars).
public class UISprite : UIWidget
{
	public float fillAmount = 1f;
}
