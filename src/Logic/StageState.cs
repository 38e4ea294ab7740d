using Microsoft.Xna.Framework;
namespace Inflamous.Logic
{
    /// <summary>
    /// Stage state enum.
    /// </summary>
    public enum StageState
    {
        /// <summary>
        /// Starting follows Finished and Paused in the list, so the underlying numbers of the
        /// earlier members stay unchanged.
        /// </summary>
        Created,
        Playing,
        Finished,
        Paused,
        Starting
    }
}
