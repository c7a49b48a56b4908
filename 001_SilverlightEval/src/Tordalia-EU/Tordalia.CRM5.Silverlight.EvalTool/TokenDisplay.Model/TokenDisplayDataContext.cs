namespace TokenDisplay.Model
{
    public class TokenDisplayDataContext
    {
        /// <summary>
        /// The _attributes.
        /// </summary>
        private object _attributes;

        /// <summary>
        /// The _combo box state.
        /// </summary>
        private int _comboBoxState;

        /// <summary>
        /// The _token type.
        /// </summary>
        private string _tokenType;

        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        public object Attributes
        {
            get
            {
                return this._attributes;
            }

            set
            {
                this._attributes = value;
            }
        }

        /// <summary>
        /// Gets or sets the combo box state.
        /// </summary>
        public int ComboBoxState
        {
            get
            {
                return this._comboBoxState;
            }

            set
            {
                this._comboBoxState = value;
            }
        }

        /// <summary>
        /// Gets or sets the token type.
        /// </summary>
        public string TokenType
        {
            get
            {
                return this._tokenType;
            }

            set
            {
                this._tokenType = value;
            }
        }
    }
}
