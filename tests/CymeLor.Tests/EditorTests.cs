using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CymeLor.Graphic;
using Xunit;

namespace CymeLor.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Answers the editor's dialog as a person would: reads the box, types a script, presses
        /// a button.
        /// </summary>
        class DialogAnswer : IServiceProvider, IWindowsFormsEditorService
        {
            /// <summary>
            /// Button is what the fake dialog returns; Shown records the text the editor put in the
            /// box.
            /// </summary>
            public DialogResult Button;
            public string Shown;

            public object GetService(Type serviceType)
            {
                // Only the forms editor service is offered; every other request gets null.
                return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            }

            public DialogResult ShowDialog(Form dialog)
            {
                // Single fails the test unless the dialog holds exactly one text box.
                TextBox box = dialog.Controls.OfType<TextBox>().Single();
                Shown = box.Text;
                box.Text = "stroke: Ellipse\r\npoints: (0;0) (1;1)";
                return Button;
            }

            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
        }

        [Fact]
        public void ScriptEditorSetsTheEditedScriptOnOkOnly()
        {
            ScriptedItem item = new ScriptedItem();
            item.Script = "stroke: Rectangle\r\npoints: (0;0) (1;1)";
            PropertyDescriptor script = TypeDescriptor.GetProperties(item)["Script"];
            UITypeEditor editor = (UITypeEditor)script.GetEditor(typeof(UITypeEditor));
            Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(null));

            DialogAnswer answer = new DialogAnswer { Button = DialogResult.Cancel };
            script.SetValue(item, editor.EditValue(null, answer, item.Script));
            // The box may show the script with the platform's newline, so newlines are normalised
            // before comparing.
            Assert.Equal("stroke: Rectangle\r\npoints: (0;0) (1;1)", answer.Shown.Replace(Environment.NewLine, "\r\n"));
            Assert.Equal("stroke: RectangleStroke", Assert.Single(item.Strokes).ToString());

            answer.Button = DialogResult.OK;
            script.SetValue(item, editor.EditValue(null, answer, item.Script));
            Assert.Equal("stroke: EllipseStroke", Assert.Single(item.Strokes).ToString());
            // Without a provider no dialog can be shown, and EditValue must hand back the very
            // same string.
            Assert.Same(item.Script, editor.EditValue(null, null, item.Script));
        }
    }
}
