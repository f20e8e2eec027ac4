/*
 * Three string settings giving a file name, a file type and a version.
 */
namespace Module.Helios.Modeles.Parametres
{    
    public class Parametres
    {
        public string NomFichier { get; set; }
        public string TypeFichier { get; set; }
        public string Version { get; set; }
    }
}
