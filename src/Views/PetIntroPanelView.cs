/*
 * Introduces a newly owned pet. ViewManager keeps a field of it and ignores the back key while it
 * is on top; nothing in the game opens it, so it has only the base panel's members.
 */
namespace QUARENEX.Views
{
    public class PetIntroPanelView : BasePanelView
    {
    }
}
