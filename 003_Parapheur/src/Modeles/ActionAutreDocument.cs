/*
 * Describes a document action made of an Action to run, a CSS class name, an icon and an optional
 * label. The constructors chain from four arguments down to two, each adding one field.
 */
using MudBlazor;

namespace Module.Parapheur.Modeles
{
    public class ActionAutreDocument
    {
        public ActionAutreDocument(string libelle, Action method, string icon, string className) : this(method,icon,className)
        {
            Libelle = libelle;
            
        }

        public string Libelle { get; set; }
        public string ClassName { get; set; }
        
        public Action Method { get; set; }
        
        /// <summary>
        /// Default SVG icon markup, kept only when the two-argument constructor is used; the other
        /// constructors overwrite it.
        /// </summary>
        public string Icon { get; set; } = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";

        public ActionAutreDocument(Action method, string className)
        {
            Method = method;
            ClassName = className;
        }

        public ActionAutreDocument(Action method, string icon, string className) : this(method,className)
        {
            Icon = icon;
        }
    }
}
