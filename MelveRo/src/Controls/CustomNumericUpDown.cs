/*
 * Shows the value with up to six decimals, dropping trailing zeros (2.50 becomes "2.5"), and
 * CommitEdit validates typed text.
 */
using System.Windows.Forms;

namespace MelveRo.Controls
{
    public class CustomNumericUpDown : NumericUpDown
    {
        protected override void UpdateEditText()
        {
            Text = Value.ToString("0.######");
        }
        
        public void CommitEdit()
        {
            ValidateEditText();
        }
    }
}
