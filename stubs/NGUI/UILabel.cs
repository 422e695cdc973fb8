// Stand-in for NGUI's UILabel: a widget that keeps its text (the host's `show` prints it).
public class UILabel : UIWidget
{
	public string text = "";
}
