/*
 * Holds one unit's linear link to a reference unit as a K, B pair plus the reference id, and walks
 * the chain of references through UnitCollection.Units to reach the base unit, which references
 * itself. GetBaseID only finds the base id. EquivalentToBase also folds every link's K and B into
 * one pair measured against that base. UnitConverter.Transfer reads K and B as giving this unit's
 * value from the reference value: unit = K * reference + B. Both walks keep a list of visited ids
 * and throw UnitException when an id repeats, so a reference cycle fails instead of looping.
 */
namespace Selbera.ACal.Dto
{
    /// <summary>
    /// 一个算法，用来计算当前单位换算成基础单位的公式的k、b值
    /// f(value) = k * value + b
    /// </summary>
    [System.Serializable]
    public class EquivalentAlgorithm
    {
        /// <summary>
        /// k值。
        /// </summary>
        private decimal _k;
        /// <summary>
        /// b值。
        /// </summary>
        private decimal _b;
        /// <summary>
        /// 基础单位的值。
        /// </summary>
        private int _referenceID;
        /// <summary>
        /// EquivalentAlgorithm 构造函数。
        /// </summary>
        public EquivalentAlgorithm()
        {
        }
        /// <summary>
        /// 构造EquivalentAlgorithm（默认k=1，b=0）。
        /// </summary>
        /// <param name="referenceID"></param>
        public EquivalentAlgorithm(int referenceID)
        {
            // Identity link: K = 1 and B = 0 mean the unit's value equals its reference value.
            _referenceID = referenceID;
            _k = 1;
            _b = 0;
        }
        /// <summary>
        /// 构造EquivalentAlgorithm。
        /// </summary>
        /// <param name="referenceID">基础单位的值。</param>
        /// <param name="b">b值。</param>
        public EquivalentAlgorithm(int referenceID,decimal b)
        {
            _referenceID = referenceID;
            _k = 1;
            _b = b;
        }
        /// <summary>
        /// 构造EquivalentAlgorithm。
        /// </summary>
        /// <param name="referenceID">基础单位的值。</param>
        /// <param name="k">k值。</param>
        /// <param name="b">b值。</param>
        public EquivalentAlgorithm(int referenceID, decimal k,decimal b)
        {
            _referenceID = referenceID;
            _k = k;
            _b = b;
        }
        /// <summary>
        /// k值。
        /// </summary>
        public decimal K
        {
            get { return _k; }
            set { _k = value; }
        }
        /// <summary>
        /// b值。
        /// </summary>
        public decimal B
        {
            get { return _b; }
            set { _b = value; }
        }
        /// <summary>
        /// 基础单位的值。
        /// </summary>
        public int ReferenceID
        {
            get { return _referenceID; }
            set { _referenceID = value; }
        }
        /// <summary>
        ///  得到基础单位
        /// </summary>
        /// <returns></returns>
        public int GetBaseID()
        {
            System.Collections.Generic.List<int> temp = new System.Collections.Generic.List<int>();
            int result = this._referenceID;
            while (!temp.Contains(result))
            {
                // An id missing from the collection yields Unit.unknown, whose link points at
                // ushort.MaxValue itself, so the walk ends there unless a loaded unit uses that
                // value.
                Unit u = UnitCollection.Units[result];
                var temp2 = u.Equivalence.ReferenceID;
                // A unit whose reference is its own id is the base.
                if (temp2 == result)
                {
                    return result;
                }
                else
                {
                    temp.Add(result);
                    result = temp2;
                }
            }
            throw new Exceptions.UnitException("Can't find BaseID!");
        }
        /// <summary>
        /// 计算此单位与相应基础单位的EquivalentAlgorithm。
        /// </summary>
        /// <returns>此单位与相应基础单位的EquivalentAlgorithm。</returns>
        public EquivalentAlgorithm EquivalentToBase()
        {
            EquivalentAlgorithm current = this;
            // Starts as the identity (K = 1, B = 0); each pass composes the next link into it.
            EquivalentAlgorithm result = new EquivalentAlgorithm(this._referenceID);
            System.Collections.Generic.List<int> temp = new System.Collections.Generic.List<int>();
            int id = this._referenceID;
            while (!temp.Contains(id))
            {
                // Composition step: with result = K1*x + B1 and link x = K2*y + B2, the new pair
                // is K1*K2 and B1 + K1*B2. B must be updated first because it reads the old K.
                // Example: A = 2*B + 3 and B = 10*C + 1 give A = 20*C + 5.
                result.B = (result.B + result.K * current.B);
                result.K = result.K * current.K;
                Unit currentUnit = UnitCollection.Units[id];
                int refID2 = currentUnit.Equivalence.ReferenceID;
                // The base unit's own K and B are loaded here but never composed, because the loop
                // returns as soon as the base is found.
                current = currentUnit.Equivalence;
                if (refID2 == id)
                {
                    result.ReferenceID = id;
                    return result;
                }
                else
                {
                    temp.Add(id);
                    id = refID2;
                }
            }
            throw new Exceptions.UnitException("Can't find BaseID!");
        } 
    }
}
