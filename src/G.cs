/// <summary>
/// The board settings under the short name that the game scripts use. They are GameConfig's own
/// values, so Grid and the scripts share one set; g and r are the cell pitch, CellWidth.
/// </summary>
public class G : GameConfig
{
	public static float g { get { return CellWidth; } }
	public static float r { get { return CellWidth; } }
}
