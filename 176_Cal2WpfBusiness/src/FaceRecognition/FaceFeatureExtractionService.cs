/*
 * Keeps an in-memory list of users' stored face feature encodings and matches a probe encoding
 * against it. LoadFeatures rebuilds the list from all user records, and UpdateFeature keeps it in
 * step when one user changes. TryFindBestMatch scans the list with a caller-supplied comparer,
 * then looks the winning name back up in the user table. The list is shared static state, so
 * LoadFeatures must run before matching; until then every lookup returns false.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Device.Base.FaceRecognition;
using Cal2.Device.Interfaces.Others;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.FaceRecognition
{
    public static class FaceFeatureExtractionService
    {
        /// <summary>
        /// Static cache of name and encoding pairs shared by all callers: matching reads it, while
        /// LoadFeatures and UpdateFeature rewrite it.
        /// </summary>
        static List<KnownFaceEmbedding> _KnownFacesDb = new List<KnownFaceEmbedding>();

        /// <summary>
        /// 加载所有待识别的人脸数据库
        /// </summary>
        public static void LoadFeatures()
        {
            // Clearing keeps the same list instance, and a null field is recreated so the Add
            // calls below cannot fail.
            if (_KnownFacesDb == null)
                _KnownFacesDb = new List<KnownFaceEmbedding>();
            else
                _KnownFacesDb.Clear();

            var users = UserDAO.GetAllUserBaseInfo();
            foreach (var user in users)
            {
                // Users without an encoding are skipped, so they can never be matched.
                if (string.IsNullOrEmpty(user.FaceFeatureEncoding)) continue;

                _KnownFacesDb.Add(new KnownFaceEmbedding(user.UserName, user.FaceFeatureEncoding));
            }
        }


        /// <summary>
        /// 修改特征码
        /// </summary>
        /// <param name="user"></param>
        public static void UpdateFeature(User user)
        {
            // There are three outcomes. No cached entry plus a new encoding adds one. An existing
            // entry plus an encoding is replaced by removing it and adding a fresh one. An empty
            // encoding removes the entry, which does nothing when there was none.
            var embeddings = _KnownFacesDb.FirstOrDefault(e => e.Name == user.UserName);
            if (embeddings == null && !string.IsNullOrEmpty(user.FaceFeatureEncoding))
            {
                _KnownFacesDb.Add(new KnownFaceEmbedding(user.UserName, user.FaceFeatureEncoding));
            }
            else
            {
                if (!string.IsNullOrEmpty(user.FaceFeatureEncoding))
                {
                    _KnownFacesDb.Remove(embeddings);
                    _KnownFacesDb.Add(new KnownFaceEmbedding(user.UserName, user.FaceFeatureEncoding));
                }

                // 删除用户时
                else
                {
                    _KnownFacesDb.Remove(embeddings);
                }
            }
        }

        public static bool TryFindBestMatch(
            string target,
            IFaceComparer comparer,
            out User user)
        {
            user = null;
            if (target == null || comparer == null || _KnownFacesDb.Count == 0) return false;

            // The lowest distance wins; with equal distances the earlier entry is kept, because
            // the test is a strict less-than.
            var bestDistance = double.MaxValue;
            string bestName = null;

            foreach (var known in _KnownFacesDb)
            {
                FaceMatchResult match = comparer.Compare(known.Embedding, target);
                if (match.Distance < bestDistance)
                {
                    bestDistance = match.Distance;
                    bestName = known.Name;
                }
            }

            // A match counts only if the best distance is at or under the comparer's threshold.
            // For example, a best distance of 0.35 with a threshold of 0.4 succeeds, while 0.45
            // fails and user stays null.
            if (bestDistance <= comparer.DefaultMatchThreshold)
            {
                // The full user is fetched again from the user table by name, because the cache
                // holds only the name and the encoding.
                user = UserDAO.GetAllUserBaseInfo().FirstOrDefault(e => e.UserName == bestName);
                return true;
            }

            return false;
        }
    }

    public sealed class KnownFaceEmbedding
    {
        public KnownFaceEmbedding(string name, string embedding)
        {
            this.Name = name;
            this.Embedding = embedding;
        }

        public string Name { get; }
        public string Embedding { get; }
    }
}
