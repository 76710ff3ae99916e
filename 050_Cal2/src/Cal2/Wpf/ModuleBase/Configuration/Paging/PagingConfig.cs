namespace Cal2.Wpf.ModuleBase.Configuration.Paging
{
    using Cal2.Util;
    using Cal2.Windows.Mvvm;
    using System;

    /// <summary>
    /// Paging state for one query result list. PageCount is recomputed whenever ItemsCount or
    /// ItemsCountPerPage changes.
    /// </summary>
    public class PagingConfig : SimpleViewModel
    {
        #region CONSTANTS.

        public const int MIN_PAGENUMBER = 1;

        public const int MIN_PAGECOUNT = 1;

        public const int MIN_ITEMSCOUNTPERPAGE = 1;

        public const int MAX_ITEMSCOUNTPERPAGE = 10000;

        public const int DEFAULT_ITEMSCOUNTPERPAGE = 50;

        public const int MIN_ITEMSCOUNT = 0;

        #endregion CONSTANTS.

        #region PROPERTIES.

        #region Key.

        /// <summary>
        /// Gets paging config key.Used for initializing query time.
        /// Use defined CONST string or current view name is suggested.
        /// </summary>
        public string Key { get; private set; }

        #endregion Key.

        #region JumpPageNumber.

        /// <summary>
        /// Jump logic is trigged if value is not null.
        /// Default is null.
        /// </summary>
        public int? JumpPageNumber
        {
            get { return _JumpPageNumber; }
            set { SetPropertyValue(ref _JumpPageNumber, value, () => JumpPageNumber); }
        }

        private int? _JumpPageNumber = null;

        #endregion JumpPageNumber.

        #region QueryPageNumber.

        /// <summary>
        /// Paging datum must be set before querying, set to first page by default.
        /// </summary>
        public int QueryPageNumber
        {
            get { return _QueryPageNumber; }
            set { SetPropertyValue(ref _QueryPageNumber, value, () => QueryPageNumber); }
        }

        private int _QueryPageNumber = 1;

        #endregion QueryPageNumber.

        #region PageCount.

        /// <summary>
        /// Pages count.
        /// </summary>
        public int PageCount
        {
            get { return _PageCount; }
            set
            {
                if (SetPropertyValue(ref _PageCount, value, () => PageCount))
                {
                    // LastPageNumber derives from PageCount, so listeners are told it changed too.
                    RaisePropertyChanged(() => LastPageNumber);
                }
            }
        }

        private int _PageCount = PagingConfig.MIN_PAGECOUNT;

        #endregion PageCount.

        #region ItemsCountPerPage.

        /// <summary>
        /// Datum items count per page, 50 by default.
        /// </summary>
        public int ItemsCountPerPage
        {
            get { return _ItemsCountPerPage; }

            set
            {
                if (SetPropertyValue(ref _ItemsCountPerPage, value, () => ItemsCountPerPage))
                {
                    // For example 120 items at 50 per page gives 3 pages.
                    PageCount = ReCalculatePageCount(_ItemsCount, _ItemsCountPerPage);
                }
            }
        }

        private int _ItemsCountPerPage = DEFAULT_ITEMSCOUNTPERPAGE;

        #endregion ItemsCountPerPage.

        #region ItemsCount.

        /// <summary>
        /// Gets non-page query result items count, it will be set by the result detail number.
        /// </summary>
        public int ItemsCount
        {
            get { return _ItemsCount; }

            set
            {
                if (SetPropertyValue(ref _ItemsCount, value, () => ItemsCount))
                {
                    PageCount = ReCalculatePageCount(_ItemsCount, _ItemsCountPerPage);
                }
            }
        }

        private int _ItemsCount = MIN_ITEMSCOUNT;

        #endregion ItemsCount.

        #region PageNumber.

        /// <summary>
        /// Gets paging results page number.
        /// </summary>
        public int PageNumber
        {
            get { return _PageNumber; }

            private set { SetPropertyValue(ref _PageNumber, value, () => PageNumber); }
        }

        private int _PageNumber = MIN_PAGENUMBER;

        #endregion PageNumber.

        #region FirstPageNumber.

        /// <summary>
        /// Gets first available page number(it is always 1).
        /// </summary>
        public int FirstPageNumber
        {
            get { return MIN_PAGENUMBER; }
        }

        #endregion FirstPageNumber.

        #region LastPageNumber.

        /// <summary>
        /// Gets last available page number (should be equal to PageCount).
        /// </summary>
        public int LastPageNumber
        {
            get { return PageCount; }
        }

        #endregion LastPageNumber.

        #region SkipCount.

        /// <summary>
        /// Rows to skip before the current page; page 3 at 50 per page skips 100.
        /// </summary>
        public int SkipCount
        {
            get { return (PageNumber - MIN_PAGENUMBER) * ItemsCountPerPage; }
        }

        #endregion SkipCount.

        #region IsInnerRefreshing.

        /// <summary>
        /// Set by Query so that the next SetPageNumber keeps the requested page rather than
        /// resetting to the first.
        /// </summary>
        internal bool IsInnerRefreshing { get; set; }

        #endregion IsInnerRefreshing.

        #endregion PROPERTIES.

        #region NoPaging.

        /// <summary>
        /// Config instance that represents no paging.
        /// </summary>
        public static readonly PagingConfig NoPaging = new PagingConfig()
        {
            Key = "NoPaging",
            QueryPageNumber = MIN_PAGENUMBER,
            ItemsCountPerPage = MAX_ITEMSCOUNTPERPAGE
        };

        #endregion NoPaging.

        #region PUBLIC.

        /// <summary>
        /// Creates a new PagingConfig instance.
        /// </summary>
        /// <param name="key">You can use the defined const string or current view name.</param>
        /// <returns></returns>
        public static PagingConfig Create(string key)
        {
            PagingConfig ret = new PagingConfig()
            {
                Key = key
            };

            return ret;
        }

        /// <summary>
        /// Determines whether paging config is available.
        /// Use it before getting something like data count from database.
        /// Use it before querying page data from database.
        /// </summary>
        /// <param name="pagingConfig"></param>
        /// <returns></returns>
        public static bool CanPaging(PagingConfig pagingConfig)
        {
            if (pagingConfig == null) return false;

            if (pagingConfig == NoPaging) return false;

            if (pagingConfig.QueryPageNumber < MIN_PAGENUMBER) return false;

            if (pagingConfig.ItemsCountPerPage < MIN_ITEMSCOUNTPERPAGE) return false;

            return true;
        }

        /// <summary>
        /// Sets the page number after an inner refresh, otherwise the first available page number.
        /// </summary>
        /// <param name="pageNumber">Used only while inner refreshing.</param>
        public void SetPageNumber(int pageNumber)
        {
            // The flag is consumed once; any later refresh goes back to the first page.
            if (IsInnerRefreshing)
            {
                PageNumber = pageNumber;
                IsInnerRefreshing = false;
            }
            else
            {
                PageNumber = FirstPageNumber;
            }
        }

        /// <summary>
        /// Designate query page number.
        /// </summary>
        /// <param name="pageNumber">The page number being queried.</param>
        public void Query(int pageNumber)
        {
            PageNumber = pageNumber;
            IsInnerRefreshing = true;
        }

        #endregion PUBLIC.

        #region PRIVATE.

        /// <summary>
        /// A zero item count gives 0 pages, not the minimum. Invalid inputs give 1.
        /// </summary>
        private int ReCalculatePageCount(int itemsCount, int itemsCountPerPage)
        {
            int ret = MIN_PAGECOUNT;
            if (itemsCount >= 0 && itemsCountPerPage >= MIN_PAGECOUNT)
            {
                double dbPageCount = (double)itemsCount / itemsCountPerPage;
                ret = (int)Math.Ceiling(dbPageCount);
            }

            return ret;
        }

        #endregion PRIVATE.
    }
}
