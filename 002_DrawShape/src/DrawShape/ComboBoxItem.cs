/*
 * Pairs a display string with any value for list controls; ToString returns the text so the
 * control shows it.
 */
namespace DrawShape
{
    public class ComboBoxItem
    {
        private string _Text;
        private object _Value;

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// Returns null when Text was never set.
        /// </summary>
        public override string ToString()
        {
            return _Text;
        }
    }
}
