/*
 * A resolver task holds one input address and receives the chosen output and its candidates as
 * MapAddressView copies. TaskQueueMessageDelegate passes a text message.
 */
using System.Collections.Generic;

namespace RaldaNo.TDMapCore
{
    public delegate void TaskQueueMessageDelegate(string message);

    /// <summary>
    /// An address to resolve, with what resolving found
    /// </summary>
    public interface IResolverTask
    {
        IMapAddress InputAddress { get; }

        MapAddressView OutputAddress { get; set; }

        List<MapAddressView> GuessList { get; }
    }

    public class ResolverTask : IResolverTask
    {
        public ResolverTask(IMapAddress inputAddress)
        {
            this.InputAddress = inputAddress;
        }

        public IMapAddress InputAddress { get; }

        public MapAddressView OutputAddress { get; set; }

        /// <summary>
        /// The list is created once and cannot be replaced; callers add guesses to it rather than
        /// assign a new list.
        /// </summary>
        public List<MapAddressView> GuessList { get; } = new List<MapAddressView>();
    }
}
