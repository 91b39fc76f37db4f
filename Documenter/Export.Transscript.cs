namespace Documenter
{
	partial class Export
	{
	}
}
