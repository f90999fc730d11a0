/*
 * A notice shown while the progress is saved to the social account's cloud. It has only the base
 * panel's members, its texts come from the prefab, and the back key is ignored while it is on top.
 */
namespace QUARENEX.Views
{
    public class FacebookSavePanelView : BasePanelView
    {
    }
}
