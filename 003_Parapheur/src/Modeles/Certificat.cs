/*
 * Holds an X509 certificate with its label, password and number.
 */
using System.Security.Cryptography.X509Certificates;

namespace Module.Parapheur.Modeles
{
    public class Certificat
    {
        public X509Certificate Contenu { get; set; }

        public string Libelle { get; set; }

        public string MotDePasse { get; set; }

        public string Numero { get; set; }
    }
}
