/*
 * An organisation, identified by an int, with a further IdentifiantSpecifique string.
 */
namespace Authentification.Modeles;

public class Organisation : Element<int>
{
    public string IdentifiantSpecifique { get; set; }
}
