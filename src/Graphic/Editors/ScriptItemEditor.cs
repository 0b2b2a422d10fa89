/*
 * Supplies the modal editor for a script string. EditValue builds a form holding a multi-line box
 * and two buttons, then shows it through the grid's editor service. The text is replaced only when
 * the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CymeLor.Graphic.Editors
{
    /// <summary>
    /// Edits a ScriptedItem's script in a modal dialog opened through the PropertyGrid's editor
    /// service; OK gives back the edited text, Cancel the value unchanged.
    /// </summary>
    public class ScriptItemEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null
                : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without a provider or a service, no dialog is shown and the value comes back as
            // given.
            if (service == null) return value;
            using (Form form = new Form())
            {
                TextBox box = new TextBox();
                box.Multiline = true;
                box.AcceptsReturn = true;
                box.AcceptsTab = true;
                box.WordWrap = false;
                box.ScrollBars = ScrollBars.Both;
                box.Dock = DockStyle.Fill;
                // Splitting on both break styles lets a script with bare "\n" breaks still show
                // one line per box line.
                box.Lines = ((string)value ?? "").Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.Dock = DockStyle.Bottom;
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.AutoSize = true;
                Button cancel = new Button();
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                // Right-to-left flow puts Cancel, added first, at the far right, with OK to its
                // left.
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                // The filled box is added before the bottom-docked panel, so it takes only the
                // space the panel leaves.
                form.Controls.Add(box);
                form.Controls.Add(buttons);
                form.Text = "Script";
                // No AcceptButton is set, so Enter types a line break in the box while Escape
                // cancels.
                form.CancelButton = cancel;
                form.StartPosition = FormStartPosition.CenterParent;
                form.Size = new System.Drawing.Size(500, 400);
                if (service.ShowDialog(form) == DialogResult.OK)
                    return box.Text;
            }
            return value;
        }
    }
}
