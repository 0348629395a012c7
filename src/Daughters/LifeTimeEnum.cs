/*
 * Lifetimes numbered 0 to 5, from Immediate as the default through Never.
 */
namespace Daughters
{
	public enum LifeTimeEnum
	{
		Immediate
	,	Short
	,	Medium
	,	Long
	,	OnLevelChange
	,	Never
	};
}
