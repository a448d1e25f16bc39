// Stand-in for the host's dialog-box library: not the real host, only what the plug-in calls.
using System.Threading;
using System.Windows.Forms;

namespace GUILibraryInterfaces.DialogBox
{
    public enum DialogBoxResult
    {
        YesOrOK,
        CancelOrNo
    }

    public enum MsgIco
    {
        Ico_Confirmation
    }

    public enum MsgStyle
    {
        Style_Text
    }

    public enum MsgBt
    {
        Confirmation_Ok
    }

    public class MsgConf
    {
        public MsgConf(MsgIco icon, MsgStyle style, MsgBt buttons, string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }

    /// <summary>
    /// A dialog whose caller reads the answer before the dialog closes: Answer hands Result and
    /// Param over and signals BeforeClosing; the dialog closes once the caller signals
    /// CloseDialogBox. The close box answers a null Result.
    /// </summary>
    public class DeferredCloseDialogBox : Form
    {
        public class ModalParam
        {
            public readonly AutoResetEvent BeforeClosing = new AutoResetEvent(false);
            public readonly AutoResetEvent CloseDialogBox = new AutoResetEvent(false);

            /// <summary>
            /// result: the Result that the dialog starts with.
            /// </summary>
            public ModalParam(object result)
            {
                Result = result;
            }

            public object Result { get; set; }
            public object Param { get; set; }
        }

        private readonly ModalParam modalParam;
        private bool answered;
        private bool closeSignalled;

        protected DeferredCloseDialogBox(ModalParam modalParam)
        {
            this.modalParam = modalParam;
        }

        protected void Answer(object result, object param)
        {
            if (answered)
            {
                return;
            }

            answered = true;
            modalParam.Result = result;
            modalParam.Param = param;
            modalParam.BeforeClosing.Set();
            ThreadPool.RegisterWaitForSingleObject(modalParam.CloseDialogBox,
                (state, timedOut) => BeginInvoke((MethodInvoker) delegate
                {
                    closeSignalled = true;
                    Close();
                }), null, Timeout.Infinite, true);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Answer(null, null);
            e.Cancel = !closeSignalled;
            base.OnFormClosing(e);
        }
    }
}
