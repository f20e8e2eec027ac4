/*
 * Holds the SAE options; its only member is the SparkArchives parameter block.
 */
namespace Module.Sae.Composants.Administration.Modeles;

public class OptionsSaeDto
{
    public SparkArchivesParametresDto SparkArchives { get; set; }
}
