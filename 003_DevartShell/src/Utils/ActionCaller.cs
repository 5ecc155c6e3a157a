/*
 * Holds a delegate and its argument so the call can be made later: Call runs the action with the
 * stored parameter, then Dispose drops both references.
 */
using System;
using Devart.Shell.Utils;

namespace Devart.Shell.Utils
{
    /// <summary>
    /// Container method caller
    /// </summary>
    public class ActionCaller <T>: IDisposable where T: class
    {
        Action<T> action;
        T parameter;


        public ActionCaller(Action<T> method, T parameter)
        { 
            action = method;
            this.parameter = parameter;
        }
    
        public void Call()
        {            
            action(parameter);
            Dispose();
        }

        public void Dispose()
        {
            action = null;
            parameter = null;
        }
    }
}
