namespace RLD
{
	//
	public interface IHoverableSceneEntityContainer
	{
		//

		bool HasHoveredSceneEntity { get; }

		//
	} // end interface
	//
} // end namespace
