/*
 * Lists ten menu item actions without explicit values, so they are numbered zero to nine.
 */
namespace RenraRix.GameFramework
{
    public enum MenuItemAction
    {
        OptionChange,
        FormChange,
        Quitgame,
        CustomAction,
        SelectMultiple,
        DontCloseForm,
        OpenMenupage,
        Show,
        None,
        Internal
    }
}
