/*
 * Settings for an annotation's selection handles: resizer border and fill colours, resizer size
 * and selection border thickness.
 */
namespace Partage.Composants.Modeles.SF_PDF;

public class AnnotationSelectorSettings
{
    public string ResizerBorderColor { get; set; }
    public string ResizerFillColor { get; set; }
    public int ResizerSize { get; set; }
    public int SelectionBorderThickness { get; set; }
}
