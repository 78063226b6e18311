/*
 * Pairs an OperationStatus code with an arbitrary tag object.
 */
using System;

namespace MapControl.Classes
{
    public class Status
    {
        #region --- All Local Variable and Properties Declaration  ---

        public OperationStatus statusCode;
        public Object Tag; 

        #endregion
    }
}
