/*
 * Contact form data; EstValide holds only when email, subject and message are all non-empty.
 */
namespace Module.Parapheur.Preparer.Modeles;

public class Contact
{
	public string Email { get; set; }

	public string Sujet { get; set; }

	public string Message { get; set; }

	public bool EstValide()
	{
		return !string.IsNullOrEmpty(Email)
		       && !string.IsNullOrEmpty(Sujet)
		       && !string.IsNullOrEmpty(Message);
	}
}
