/// <summary>
/// Pairs a ReplayMode value with its display text, the lookup entry ReplayInterface uses for its
/// mode drop-downs.
/// </summary>
public class ModeItem
{
    private ReplayMode mode;
    private string text;

    public ModeItem(ReplayMode mode, string text)
    {
        this.mode = mode;
        this.text = text;
    }

    public ReplayMode getMode()
    {
        return mode;
    }

    public string getText()
    {
        return text;
    }

}
