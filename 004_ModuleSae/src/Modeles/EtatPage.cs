/*
 * Page states; Suivi, value 1, is the only member, so 0 is unnamed.
 */
namespace Module.Sae.Modeles;

public enum EtatPage
{
    Suivi = 1
}
