/*
 * Value kinds for styled inputs; Styles.Type maps a style's DataType text to one of these names.
 */
namespace ZENLEREX.Win.Common
{
	public enum DataType
	{
		StringType,
		DecimalType,
		DateType,
		BoolType
	}
}
