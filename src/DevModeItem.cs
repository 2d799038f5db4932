/// <summary>
/// Pairs a ReplayDevMode value with its display text, so ReplayInterface can convert between
/// drop-down text and the enum.
/// </summary>
public class DevModeItem
{
    private ReplayDevMode devMode;
    private string text;

    public DevModeItem(ReplayDevMode devMode, string text)
    {
        this.devMode = devMode;
        this.text = text;
    }

    public ReplayDevMode getDevMode()
    {
        return devMode;
    }

    public string getText()
    {
        return text;
    }

}
