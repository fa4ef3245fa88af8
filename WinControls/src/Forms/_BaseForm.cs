/*
 * Gives each form an identifier and ties it to the EventBroker. On load the form announces its
 * creation and listens for close and activate requests, acting only on those whose argument equals
 * its FormId. Those subscriptions are dropped when the FormClosing event fires, and closing is
 * refused while PreventClosing is set. Subclasses put their own load work in the abstract OnLoad,
 * which runs after this wiring.
 */
using System;
using System.Windows.Forms;
using WinControls.Components;

namespace WinControls.Forms;
public abstract class _BaseForm : Form
{
    public int ScopeId { get; set; }

    protected abstract void OnLoad(object sender, EventArgs e);

    public int FormId { get; private set; } = 0;

    public bool PreventClosing { get; set; } = false;

    protected _BaseForm()
    {
        // FormId comes from the broker's generator. ScopeId is separate and is used only by
        // Subscribe and Unsubscribe.
        FormId = EventBroker.GenerateScopeId();
        Load += LoadHandler;
    }

    private void LoadHandler(object sender, EventArgs e)
    {
        // In the designer nothing is fired or subscribed.
        if (DesignMode)
            return;

        EventBroker.Fire((int)UiFormEvents.FormCreated, new EventArgsBase(FormId));
        EventBroker.Subscribe((int)UiFormEvents.CloseForm, OnCloseForm);
        EventBroker.Subscribe((int)UiFormEvents.ActivateForm, OnActivateForm);
        // The handler is attached on load rather than in the constructor, so OnClose runs only for
        // forms that have loaded.
        FormClosing += OnClose;
        OnLoad(sender, e);
    }

    protected virtual void OnClose(object sender, FormClosingEventArgs e)
    {
        EventBroker.Unsubscribe((int)UiFormEvents.CloseForm, OnCloseForm);
        EventBroker.Unsubscribe((int)UiFormEvents.ActivateForm, OnActivateForm);
    }

    private void OnCloseForm(EventArgsBase obj)
    {
        // The broadcast argument is cast to int, and a request carrying another form's id is
        // ignored.
        if (((int) obj.Argument) == FormId)
        {
            Close();
        }
    }

    private void OnActivateForm(EventArgsBase obj)
    {
        if (((int)obj.Argument) != FormId)
            return;

        if (WindowState == FormWindowState.Minimized)
        {
            WindowState = FormWindowState.Normal;
        }
        BringToFront();
    }

    protected void Subscribe(int eventId, Action<EventArgsBase> action)
    {
        EventBroker.Subscribe(ScopeId, eventId, action);
    }

    protected void Unsubscribe(int eventId, Action<EventArgsBase> action)
    {
        EventBroker.Unsubscribe(ScopeId, eventId, action);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        // If an earlier handler already cancelled, base handling and the FormClosing event are
        // skipped.
        if (e.Cancel)
            return;

        if(PreventClosing)
        {
            e.Cancel = true;
            MessageBoxForm.Show(this, "Error", "It's not possible to close this window now. Please wait until process is done.", MessageBoxIcons.Error, MessageBoxButtons.OK);
            // Returning before base.OnFormClosing keeps the FormClosing event, and with it OnClose
            // and the unsubscribing, from running.
            return;
        }

        base.OnFormClosing(e);
    }

    protected void InvokeIfRequired(MethodInvoker action)
    {
        if (IsDisposed)
        {
            return;
        }

        if (InvokeRequired && IsHandleCreated)
        {
            Invoke(action);
        }
        else
        {
            action();
        }
    }
}
