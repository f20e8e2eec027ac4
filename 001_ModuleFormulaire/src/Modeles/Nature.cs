/*
 * Id and label pair; ObtenirLibelleNature joins the labels of the selected ids.
 */
namespace Module.Formulaire.Modeles
{
    public class Nature
    {
        public int Id { get; set; }
        public string Libelle { get; set; }
    }
}
