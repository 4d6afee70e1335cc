namespace CurveFitting
{
    /// <summary>
    /// Class provides arguments to an on CurveFitFunctionChanged event
    /// </summary>
    public class CurveFitFunctionEventArgs : System.EventArgs
    {
        /// <summary>
        /// Holds the type of the changed function. It is set once, in the constructor.
        /// </summary>
        private readonly FunctionType _functionType;
        public CurveFitFunctionEventArgs(FunctionType functionType)
        {
            _functionType = functionType;
        }
    }
}
