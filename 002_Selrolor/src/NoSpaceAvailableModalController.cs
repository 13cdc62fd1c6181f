/*
 * Fills the modal's label with a localized message showing the needed and available space, each
 * formatted as a file size in yellow rich text, then opens the modal.
 */
using UIManager;
using TdF.Localization;
using TMPro;

public class NoSpaceAvailableModalController : AbstractModalController
{
	
	public TextMeshProUGUI NeedSpaceLabel;
	
	public void Open(ulong spaceNeeded, ulong spaceAvailable)
	{
		Init(spaceNeeded, spaceAvailable);
		
		base.Open();
	}

    public void Init(ulong spaceNeeded, ulong spaceAvailable)
    {
        // The needed size fills {0} and the available size fills {1} of the localized template.
        NeedSpaceLabel.text = string.Format(Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_NO_SPACE_POPUP_DESC_2"), 
        "<color=yellow>" + Helpers.FormatFileSize((long)spaceNeeded) + "</color>",
        "<color=yellow>" + Helpers.FormatFileSize((long)spaceAvailable) + "</color>");
    }
}
