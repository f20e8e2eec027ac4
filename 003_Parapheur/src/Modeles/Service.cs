/*
 * A service record: its identifier, a parent identifier, a label, a user string and a user count.
 */
namespace Module.Parapheur.Modeles
{
    public class Service
    {
        public int Identifiant { get; set; }

        public int IdentifiantParent { get; set; }

        public string Libelle { get; set; }

        public string ChaineUtilisateurs { get; set; }

        public int NombreUtilisateurs { get; set; }
    }
}
