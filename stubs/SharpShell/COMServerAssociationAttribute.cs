// Stand-in for the SharpShell package, which NuGet does not serve: the association attribute.
using System;
using System.Collections.Generic;

namespace SharpShell.Attributes
{
    public enum AssociationType
    {
        /// <summary>The extension's own key, such as HKCR\.hir.</summary>
        FileExtension,
        /// <summary>The class the extension names, such as HKCR\hirFile.</summary>
        ClassOfExtension
    }

    /// <summary>
    /// Names the file extensions a server is registered for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        private AssociationType associationType;
        private string[] associations;

        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
            this.associationType = associationType;
            this.associations = associations;
        }

        public AssociationType AssociationType
        {
            get { return associationType; }
        }

        public string[] Associations
        {
            get { return associations; }
        }

        /// <summary>
        /// The extensions that the type's attributes name.
        /// </summary>
        public static IEnumerable<string> GetAssociations(Type serverType)
        {
            List<string> list = new List<string>();
            foreach (COMServerAssociationAttribute attribute in serverType.GetCustomAttributes(typeof(COMServerAssociationAttribute), true))
                list.AddRange(attribute.associations);
            return list;
        }
    }
}
