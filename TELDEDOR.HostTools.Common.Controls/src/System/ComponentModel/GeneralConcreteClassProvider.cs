namespace System.ComponentModel
{
  /// <summary>
  /// Names the concrete class that stands in for an abstract class, for example in the forms
  /// designer, which cannot create an abstract class.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ConcreteClassAttribute : Attribute
  {
    public ConcreteClassAttribute(Type concreteType)
    {
      ConcreteType = concreteType;
    }

    public Type ConcreteType { get; private set; }
  }

  /// <summary>
  /// For an abstract type carrying [ConcreteClass(typeof(X))], reports X as its reflection type
  /// and creates X. Every other type is left to the default provider.
  /// </summary>
  public class GeneralConcreteClassProvider : TypeDescriptionProvider
  {
    public GeneralConcreteClassProvider()
      : base(TypeDescriptor.GetProvider(typeof(object)))
    {
    }

    public override Type GetReflectionType(Type objectType, object instance)
    {
      return base.GetReflectionType(ConcreteTypeOf(objectType), instance);
    }

    public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
    {
      return base.CreateInstance(provider, ConcreteTypeOf(objectType), argTypes, args);
    }

    private static Type ConcreteTypeOf(Type objectType)
    {
      if (objectType == null || !objectType.IsAbstract) return objectType;
      var attribute = (ConcreteClassAttribute)Attribute.GetCustomAttribute(objectType, typeof(ConcreteClassAttribute), false);
      return attribute == null ? objectType : attribute.ConcreteType;
    }
  }
}
