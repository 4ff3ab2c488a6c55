using System;

namespace Core
{
    /// <summary>
    /// A confirm dialog waiting to be shown: texts, and the actions of its two buttons (either
    /// may be null).
    /// </summary>
    public class ModalConfirmMessage
    {
        public string header;
        public string message;
        public Action onConfirm;
        public string confirmLabel;
        public Action onCancel;
        public string cancelLabel;
    }
}
