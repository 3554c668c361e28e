// Stand-in for the engine's AndroidJavaClass: a Java class on the device; a static field is an object named class.field.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)(object)new AndroidJavaObject(_className + "." + fieldName);
        }
    }
}
