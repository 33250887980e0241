/// <summary>
/// A van is driven as a small vehicle is.
/// </summary>
public class VanController : MiniController 
{
}
