/*
 * Runs a caller-supplied set of lookup queries against one shared database context. Each
 * SelectParameterInfo carries a selector function. SearchParameterDAO opens a context, lets every
 * info run its selector, and each info keeps a materialized list, so the results stay usable after
 * the context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Cal2.DataAccess.DataClass
{
    public class SelectParameterInfo<TResult>
    {
        public SelectParameterInfo(Func<Cal2Context,IEnumerable<TResult>> selector)
        {
            _Selector = selector;
        }

        private Func<Cal2Context, IEnumerable<TResult>> _Selector;
        public Func<Cal2Context, IEnumerable<TResult>> Selector
        {
            get { return _Selector; }
        }

        private List<TResult> _Result;
        public List<TResult> Result
        {
            get { return _Result; }
        }

        /// <summary>
        /// With a null selector the previous Result is left unchanged. A selector that returns null
        /// sets Result to null; otherwise ToList runs the query while the context is still open.
        /// </summary>
        public void FillResult(Cal2Context ctx)
        {
            if (Selector != null)
            {
                var result = Selector(ctx);
                if (result == null)
                    _Result = null;
                else
                    _Result = result.ToList();
            }
        }
    }

    public class SearchParameterDAO
    {
        public static void GetSearchParameters(ref List<SelectParameterInfo<string>> searchParameterInfos)
        {
            // All infos share this one context, which is disposed as soon as every result has been
            // filled.
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {                
                foreach (var searchParameterInfo in searchParameterInfos)
                {
                    searchParameterInfo.FillResult(ctx);
                }
            }
        }
    }
}
