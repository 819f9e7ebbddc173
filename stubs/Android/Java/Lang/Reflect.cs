// Stand-in of Java.Lang.Reflect: fields of the stand-in's own binding types, read through .NET reflection.
namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        readonly System.Reflection.MemberInfo member;

        internal Field(System.Reflection.MemberInfo member) { this.member = member; }

        public string Name => member.Name;

        public Java.Lang.Object Get(Java.Lang.Object @object)
        {
            object target = @object?.Unbox();
            // Unlike a Java Field, this can also read a .NET property.
            object value = member is System.Reflection.FieldInfo f ? f.GetValue(target) : ((System.Reflection.PropertyInfo)member).GetValue(target);
            return Java.Lang.Object.Box(value);
        }
    }

    public sealed class Array : Java.Lang.Object
    {
        Array() { }
    }
}
