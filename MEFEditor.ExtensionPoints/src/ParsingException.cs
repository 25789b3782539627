using System;

namespace MEFEditor.ExtensionPoints
{
    /// <summary>
    /// Represents exception that happens during parsing.
    /// </summary>
    public class ParsingException : Exception
    {
        /// <summary>
        /// Backing field, so derived exceptions can set the position through the protected setter.
        /// </summary>
        private IPosition fErrorPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParsingException"/> class with a description and error position in source text.
        /// </summary>
        /// <param name="description">Message that describes the error.</param>
        /// <param name="position">Error position in source text.</param>
        public ParsingException(string description, IPosition position = null)
            : base(description)
        {
            this.ErrorPosition = position;
        }

        /// <summary>
        /// Gets error position.
        /// </summary>
        /// <returns>null if error position wasnt given.</returns>
        public IPosition ErrorPosition
        {
            get { return fErrorPosition; }
            protected set { fErrorPosition = value; }
        }

    }
}
