/*
 * Declares the three alert button values Positive, Neutral and Negative.
 */
namespace com.syrilin.fboxnative
{
	public enum BrivafenNativeAlertButton : int {Positive, Neutral, Negative};
}
