using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraNo.WebForm.Validation.Model
{
    /// <summary>
    /// Base for paged results; NextPageLink and Count are set once in the constructor and have
    /// private setters.
    /// </summary>
    [DataContract]
    public abstract class PageResult
    {
        #region Private members
        private long? _count;
        #endregion

        #region Constructors
        /// <summary>
        /// Count is validated through its setter, so a negative count fails construction.
        /// </summary>
        protected PageResult(Uri nextPageLink, long? count)
        {
            NextPageLink = nextPageLink;
            Count = count;
        }
        #endregion

        #region Public properties
        [DataMember]
        public Uri NextPageLink { get; private set; }

        [DataMember]
        public long? Count
        {
            get
            {
                return _count;
            }
            private set
            {
                // Null is allowed and means the total was not requested; zero is valid for an
                // empty query.
                if (value != null && value.Value < 0)
                {
                    // For example, a count of -1 throws here, while 0 and null pass.
                    throw new Exception("ArgumentMustBeGreaterThanOrEqualTo");
                }
                _count = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents a generic paginated response.
    /// </summary>
    /// <typeparam name="T">Entity type returned by the service call.</typeparam>
    [DataContract]
    [JsonObject]
    public class PageResult<T> : PageResult, IEnumerable<T>
    {
        /// <summary>
        /// Represents a generic paginated response.
        /// </summary>
        /// <param name="items">The collection of entities for the paginated result.</param>
        /// <param name="nextPageLink">The next link to be used to obtain the next page of results.</param>
        /// <param name="count">The total count of entities in the query.</param>
        public PageResult(IEnumerable<T> items, Uri nextPageLink, long? count) : base(nextPageLink, count)
        {
            // Null items are rejected so enumeration never dereferences null; an empty sequence is
            // accepted.
            if (items == null)
            {
                throw new Exception("Argument is null");
            }
            // The sequence is stored as given, so a lazy source is re-evaluated on each
            // enumeration.
            Items = items;
        }

        [DataMember]
        public IEnumerable<T> Items { get; private set; }

        public IEnumerator<T> GetEnumerator()
        {
            // Both enumerators delegate to Items, so foreach over the result walks the page's
            // entities directly.
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }
}
