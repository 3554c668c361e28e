// Stand-in for the engine's AndroidJavaObject: a Java object on the device, whose calls the AndroidDevice stand-in answers.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidDevice.Call(_className, methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object result = AndroidDevice.Call(_className, methodName, args);
            return result == null ? default(ReturnType) : (ReturnType)result;
        }

        public void Dispose()
        {
        }
    }
}
