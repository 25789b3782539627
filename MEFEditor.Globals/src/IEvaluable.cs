namespace MEFEditor.Globals
{
    // poskytuje zastrešní zjišťování derivovaných hodnot z jinými definicemi
    public interface IEvaluable
    {
        /// <summary>
        /// vyhodnoti instanci metody
        /// </summary>
        /// <param name="methodName">jmeno metody</param>
        /// <param name="args">trida s referencnimi parametry, podle poradi!!</param>
        /// <returns></returns>
        IInstance EvalMethod(string methodName, IArguments args);
        /// <summary>
        /// Returns a reference, so the caller can read or assign the property.
        /// </summary>
        IReference EvalProperty(string property);
    }
}
