/*
 * Form-related event ids for EventBroker; CloseForm is also exposed as
 * EventBroker.Events.CloseFormEvent.
 */
using System.Windows.Forms;

namespace WinControls.Components
{
    public enum UiFormEvents
    {
        FormCreated = 100001,
        CloseForm = 100002,
        ActivateForm = 100003
    }
}
