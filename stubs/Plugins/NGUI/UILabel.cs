// Stand-in for NGUI's UILabel (third-party UI plug-in), with the game's language-table index field.
public class UILabel : UIWidget
{
    private string _text = "";

    // Row of the language table the label shows on its own; 0 leaves the text to the code.
    public int iLanguageTableIndex;

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; }
    }
}
