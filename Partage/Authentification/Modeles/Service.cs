/*
 * A service is an element identified by a long, carrying only its label.
 */
namespace Authentification.Modeles;

public class Service : Element<long>
{
}
