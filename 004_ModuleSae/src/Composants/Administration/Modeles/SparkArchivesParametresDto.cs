/*
 * Connection parameters for SparkArchives: URL, login, password and user code, as strings.
 */
namespace Module.Sae.Composants.Administration.Modeles;

public class SparkArchivesParametresDto
{
    public string Url { get; set; }
    public string Login { get; set; }
    public string Password { get; set; }
    public string CodeUtilisateur { get; set; }
}
