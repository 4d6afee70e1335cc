// Stand-in: Crownwood DotNetMagic's visual styles (not served); the forms keep the style and draw as plain Windows Forms.
namespace Crownwood.DotNetMagic.Common
{
	public enum VisualStyle
	{
		Plain,
		IDE2005
	}
}
