/*
 * Base for the rows and cards that panels list. Rows call UpdateScrollRect at the start (or end)
 * of their Init to fit themselves to the scroll view they sit in; this build lays nothing out and
 * scrolls nothing, so there is nothing for it to update.
 */
namespace QUARENEX.Views
{
    public abstract class BaseElementView : BaseUIView
    {
        protected void UpdateScrollRect()
        {
        }
    }
}
