#region

using System;

#endregion

namespace CurveFitting.Annotations
{
    #region Annotations
    /// <summary>
    ///   Indicates that the marked parameter, field, or property is allowed to be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter| AttributeTargets.Property| AttributeTargets.Delegate| AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    ///   Indicates that the marked parameter, field, or property is never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter| AttributeTargets.Property| AttributeTargets.Delegate| AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    ///   Indicates that the marked method builds string by format pattern and (optional) arguments.
    ///   Parameter, which contains format string, should be given in constructor. The format string
    ///   should be in <see cref="string.Format(IFormatProvider,string,object[])"/>-like form.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <param name="formatParameterName">
        ///   Specifies which parameter of an annotated method should be treated as format-string
        /// </param>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            // Stored as given. Nothing here checks that a parameter with this name exists.
            FormatParameterName = formatParameterName;
        }

        /// <summary>
        /// Set only through the constructor.
        /// </summary>
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    ///   Indicates that the marked parameter holds the name of a parameter of the calling method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
    }

    /// <summary>
    ///   Indicates that a method is used to raise a property changed notification.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        /// <summary>
        /// This form leaves ParameterName null.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute()
        {
        }

        /// <summary>
        /// Names the parameter that carries the property name.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute(string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
    }

    /// <summary>
    ///   Indicates whether the marked element should be localized.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form means Required is true.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true)
        {
        }

        public LocalizationRequiredAttribute(bool required)
        {
            // Set only through the constructors.
            Required = required;
        }

        public bool Required { get; private set; }
    }

    /// <summary>
    ///   Indicates that the equality operator should not be used on values of the marked type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute
    {
    }

    /// <summary>
    ///   Indicates the base type that a class marked with the attribute must derive from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    [BaseTypeRequired(typeof (Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// NotNull is a mark only. The constructor stores whatever it receives.
        /// </summary>
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            BaseType = baseType;
        }

        [NotNull]
        public Type BaseType { get; private set; }
    }

    /// <summary>
    ///   Marks a publicly available API that should not be reported as unused.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        /// <summary>
        /// This form leaves Comment unset.
        /// </summary>
        public PublicAPIAttribute() { }

        /// <summary>
        /// Stored as given, without a check.
        /// </summary>
        public PublicAPIAttribute([NotNull] string comment)
        {
            Comment = comment;
        }

        [NotNull]
        public string Comment { get; private set; }
    }

    /// <summary>
    ///   Indicates that a delegate parameter is invoked while the method runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }

    /// <summary>
    ///   Indicates that the marked method has no side effects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
    }
    #endregion
    #region ASP.NET Specific Annotations
    /// <summary>
    ///   Indicates that the marked parameter is a path to a file or folder.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute
    {
        /// <summary>
        /// This form leaves BasePath unset.
        /// </summary>
        public PathReferenceAttribute()
        {
        }

        /// <summary>
        /// The parameter carries PathReference itself, so basePath is marked as a path as well.
        /// </summary>
        public PathReferenceAttribute([PathReference] string basePath)
        {
            BasePath = basePath;
        }

        [NotNull]
        public string BasePath { get; private set; }
    }

    /// <summary>
    ///   ASP.NET MVC attribute. Specifies a location format for area master views.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The format is accepted but not stored. AllowMultiple lets an assembly carry several of
        /// these attributes, one per format.
        /// </summary>
        public AspMvcAreaMasterLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    ///   ASP.NET MVC attribute. Specifies a location format for area partial views.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The format is accepted but not stored. Several may be applied to one assembly.
        /// </summary>
        public AspMvcAreaPartialViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    ///   ASP.NET MVC attribute. Specifies a location format for area views.
    /// </summary>  
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The format is accepted but not stored. Several may be applied to one assembly.
        /// </summary>
        public AspMvcAreaViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    ///   ASP.NET MVC attribute. Specifies a location format for master views.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The format is accepted but not stored. Several may be applied to one assembly.
        /// </summary>
        public AspMvcMasterLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    ///   ASP.NET MVC attribute. Specifies a location format for partial views.
    /// </summary>  
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The format is accepted but not stored. Several may be applied to one assembly.
        /// </summary>
        public AspMvcPartialViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    ///   ASP.NET MVC attribute. Specifies a location format for views.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The format is accepted but not stored. Several may be applied to one assembly.
        /// </summary>
        public AspMvcViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    ///   ASP.NET MVC attribute. Indicates that the marked parameter or method is an MVC action name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcActionAttribute : Attribute
    {
        /// <summary>
        /// This form leaves AnonymousProperty unset.
        /// </summary>
        public AspMvcActionAttribute()
        {
        }

        /// <summary>
        /// Stored as given. NotNull is not enforced here.
        /// </summary>
        public AspMvcActionAttribute([NotNull] string anonymousProperty)
        {
            AnonymousProperty = anonymousProperty;
        }

        [NotNull]
        public string AnonymousProperty { get; private set; }
    }
    #endregion
}
