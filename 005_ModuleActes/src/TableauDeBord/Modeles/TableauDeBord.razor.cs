using System.Reflection;

using Module.Actes.Modeles;

namespace Module.Actes.TableauDeBord.Modeles;

public class OptionTableauDeBord : Partage.Composants.TableauDeBord.Modeles.IOptionTableauDeBord
{
    /// <summary>
    /// Booléen qui détermine si les options sont affichées sous forme de case à cocher ou non.
    /// </summary>
    public bool DiagrammeCirculaire { get; set; }

    /// <summary>
    /// Propriété du libellé d'affichage du menu.
    /// </summary>
    public string Libelle { get; set; }

    /// <summary>
    /// Propriété du nom de l'option (servant de requête interne au webservice).
    /// </summary>
    public string NomOption { get; set; }

    /// <summary>
    /// NomOption is the name sent to the webservice, while Libelle is only the displayed label.
    /// </summary>
    public OptionTableauDeBord(string nomOption, string libelle)
    {
        NomOption = nomOption;
        Libelle = libelle;
    }

    /// <summary>
    /// Leaves both strings null and DiagrammeCirculaire false until the properties are set.
    /// </summary>
    public OptionTableauDeBord()
    {
    }
}
