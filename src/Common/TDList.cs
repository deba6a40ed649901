using System.Collections.Generic;
using System.Linq;

namespace RaldaNo
{
    /// <summary>
    /// An item with an Id
    /// </summary>
    public interface IHasId
    {
        int? Id { get; }
    }

    /// <summary>
    /// A list of items found by their Id
    /// </summary>
    public class TDList<T> : List<T> where T : class, IHasId
    {
        /// <summary>
        /// The item with the Id, or null
        /// </summary>
        public T GetById(object id)
        {
            return id == null ? null : this.FirstOrDefault(item => Equals(item.Id, id));
        }
    }
}
