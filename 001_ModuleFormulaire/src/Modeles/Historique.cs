/*
 * One history entry, with the action date kept as a string.
 */
namespace Module.Formulaire.Modeles
{
    public class Historique
    {
        public string Libelle { get; set; }

        public string LibelleUtilisateur { get; set; }

        public string DateAction { get; set; }
    }
}
