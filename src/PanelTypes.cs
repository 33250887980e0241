/// <summary>
/// Holds ten public boolean flags for single panels and panel groupings, with no methods.
/// </summary>
public class PanelTypes {

    public bool isAbout;

    public bool isAboutProtectMaintain;

    public bool isAboutProtectMaintainStats;

    public bool isProtect;

    public bool isProtectMaintain;

    public bool isProtectMaintainItem;

    public bool isProtectMaintainStats;

    public bool isMaintain;

    public bool isItem;

    public bool isStats;

}
