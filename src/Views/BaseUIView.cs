/*
 * Base for every view drawn on the UI canvas: HUD parts, overlays, panels and list rows. Each can
 * re-label its own static texts after a language change through RefreshLanguage; the base has no
 * texts of its own.
 */
namespace QUARENEX.Views
{
    public abstract class BaseUIView : BaseView
    {
        public virtual void RefreshLanguage()
        {
        }
    }
}
