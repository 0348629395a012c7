using System;
using System.Text;
using Daughters;
using DataModel;
using UnityEngine;

/// <summary>
/// Support inquiry: the player picks the kind of inquiry and sends it by mail from the device's
/// mail application, with the system information (and an error code when one led here) filled
/// in. Its texts are built in, so it also works before any data is downloaded.
/// </summary>
public class InquiryScreen : UISceneNode
{
	[SerializeField] private UILabel typeLabel;
	[SerializeField] private UILabel insideNoticeLabel;
	[SerializeField] private UILabel outsideNoticeLabel;

	private int errorCode;
	private string errorDetail;
	private Action onClose;
	private IInquiry inquiry;

	public override string Name { get { return "HELP_INQUIRY_MAIN_TITLE"; } }

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonBack | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; }
	}

	/// <summary>
	/// errorCode is negative when no error led here; onClose runs when the screen is left.
	/// </summary>
	public static void Show(int errorCode, string errorDetail, Action onClose)
	{
		UISceneManager.Instance.AddScreen("Prefabs/Help/InquiryScreen", new TransitionFade(), CategoryEnum.Help,
			go => go.GetComponent<InquiryScreen>().Setup(errorCode, errorDetail, onClose), true);
	}

	private void Setup(int errorCode, string errorDetail, Action onClose)
	{
		this.errorCode = errorCode;
		this.errorDetail = errorDetail;
		this.onClose = onClose;
		buttonCloseOverride = Close;
		insideNoticeLabel.text = DMUtility.GetDicMappedString("HELP_INQUIRY_NOTICE_INSIDE_DES");
		outsideNoticeLabel.text = DMUtility.GetDicMappedString("HELP_INQUIRY_NOTICE_OUTSIDE_DES");
		// An error leads to an error report; otherwise the first kind of the list is offered.
		SetInquiry(errorCode >= 0 ? Inquiries.GetInquiry(InquiryType.Error) : Inquiries.GetInquiries()[0]);
	}

	private static IInquiryService Inquiries { get { return DataModelImplements.G.inquiryService; } }

	private void SetInquiry(IInquiry selected)
	{
		inquiry = selected;
		typeLabel.text = DMUtility.GetDicMappedString(inquiry.TitleKey);
	}

	/// <summary>
	/// Steps to the next kind of inquiry.
	/// </summary>
	public void OnTypeChangeClicked()
	{
		var list = Inquiries.GetInquiries();
		int index = list.FindIndex(i => i.Type == inquiry.Type);
		SetInquiry(list[(index + 1) % list.Count]);
	}

	/// <summary>
	/// After the reminder to read the FAQ, opens the mail application with the inquiry.
	/// </summary>
	public void OnSendClicked()
	{
		UICommonDialog.Show(DMUtility.GetDicMappedString("HELP_INQUIRY_NOTICE_DIALOG_DES"),
			UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("HELP_INQUIRY_NOTICE_DIALOG_NO"),
			UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("HELP_INQUIRY_NOTICE_DIALOG_OK"),
			button =>
			{
				if (button == 0) { return; }
				Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}",
					DMUtility.GetDicMappedString(inquiry.MailAddressKey),
					Uri.EscapeDataString(DMUtility.GetDicMappedString(inquiry.TitleKey)),
					Uri.EscapeDataString(MailBody())));
			});
	}

	private string MailBody()
	{
		var body = new StringBuilder();
		body.AppendLine().AppendLine().AppendLine(DMUtility.GetDicMappedString("CUSTOMER_SUPPORT_MAIL_CAUTION"));
		body.AppendLine("Person ID: " + DeviceInfo.Instance.PersonId);
		body.AppendLine("Inquiry: " + (int)inquiry.Type);
		body.AppendLine("App: " + AppConfig.version);
		body.AppendLine("OS: " + DeviceConfig.OSVersion);
		body.AppendLine("Device: " + DeviceConfig.DeviceModel);
		body.AppendLine("Locale: " + DeviceConfig.LocaleIdentifier);
		if (errorCode >= 0)
		{
			body.AppendLine("Error: " + errorCode);
			if (!string.IsNullOrEmpty(errorDetail)) { body.AppendLine(errorDetail); }
		}
		return body.ToString();
	}

	/// <summary>
	/// Leaving by the back button or back key.
	/// </summary>
	private void Close()
	{
		UISceneManager.Instance.RemoveScreen(false);
		if (onClose != null)
		{
			var callback = onClose;
			onClose = null;
			callback();
		}
	}
}
