// Stand-in of the Post Processing Stack v1 component: no image effects are drawn here, so the
// camera's behaviour is only a component to switch on and off.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour { }
}
