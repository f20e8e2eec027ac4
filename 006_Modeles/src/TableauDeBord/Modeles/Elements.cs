/*
 * Label and integer value pair used by the dashboard models.
 */
namespace Module.Helios.TableauDeBord.Modeles;

public class Elements
{
    public string Libelle { get; set; } = default!;

    public int Valeur { get; set; }
}
