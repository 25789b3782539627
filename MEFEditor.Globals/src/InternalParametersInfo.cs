namespace MEFEditor.Globals
{
    internal class InternalParametersInfo : MEFEditor.ExtensionPoints.IParametersInfo
    {
        /// <summary>
        /// Initializes new instance of InternalParametersInfo object with given parameters.
        /// Given array of declared parameters is so-called parameter list = sequence of parameters of one method
        /// </summary>
        /// <param name="parameters">parameter list of method</param>
        public InternalParametersInfo(MEFEditor.ExtensionPoints.IParameter[] parameters)
        {
            // A null list becomes an empty array, so callers can always read Parameters.Length
            // without a null check.
            if (parameters == null)
            {
                parameters = new MEFEditor.ExtensionPoints.IParameter[0];
            }
            Parameters = parameters;
        }

        #region IParametersInfo Members

        public MEFEditor.ExtensionPoints.IParameter[] Parameters
        {
            get;
            private set;
        }

        #endregion
    }
}
