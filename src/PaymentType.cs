/// <summary>
/// Billing channels; PaymentHelper.PayType names the one in use and payment logs report it.
/// </summary>
public enum PaymentType
{
	cmgame
}
