/*
 * Stores the answers for a matching round as two lists: draggable objects in m_Answers and drop
 * targets in m_PairAnswers. Each entry carries a pairCode, and a drag matches a target only when
 * both share the same non-zero code. The AddAnswer overloads all route into the ClickResult
 * version. The lookup methods search the lists by GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    public class ShapePairAnswerList : AnswerComponent
    {
        [SerializeField] private List<PairAnswer> m_Answers = null;

        [SerializeField] private List<PairAnswer> m_PairAnswers = null;

        public int AnswerTotalCount
        {
            get
            {
                if (m_Answers == null || m_PairAnswers == null)
                    return 0;
                else
                {
                    // Returns the smaller count. For example, a one-window round holds 2 drag
                    // entries and 1 target, giving 1.
                    return m_Answers.Count <= m_PairAnswers.Count ? m_Answers.Count : m_PairAnswers.Count;
                }
            }
        }

        /// <summary>
        /// 获取(开窗,电线杆)里的所有物体
        /// </summary>
        /// <returns></returns>
        public List<GameObject> GetAllAnswerObj()
        {
            // Returns targets first, then drag objects. Only the target list is checked for null.
            if (m_PairAnswers == null)
                return null;

            var _AllAnswerPairObjs = new List<GameObject>();
            var protoCount = m_PairAnswers.Count;
            for (var i = 0; i < protoCount; i++)
            {
                _AllAnswerPairObjs.Add(m_PairAnswers[i].answerResult.gameObject);
            }

            protoCount = m_Answers.Count;
            for (var i = 0; i < protoCount; i++)
            {
                _AllAnswerPairObjs.Add(m_Answers[i].answerResult.gameObject);
            }

            return _AllAnswerPairObjs;
        }

        /// <summary>
        /// 获取指定配对编号的配对物体
        /// </summary>
        /// <returns></returns>
        public List<GameObject> GetPairObjFromCode(int code)
        {
            // Several targets can share a code, so the result may hold more than one object.
            if (m_PairAnswers == null)
                return null;
            var _PairObjs = new List<GameObject>();
            var protoCount = m_PairAnswers.Count;
            for (var i = 0; i < protoCount; i++)
            {
                if (m_PairAnswers[i].pairCode == code)
                {
                    _PairObjs.Add(m_PairAnswers[i].answerResult.gameObject);
                }
            }

            return _PairObjs;
        }

        /// <summary>
        /// 透过GameObject获得ClickResult
        /// </summary>
        public ClickResult GetAnswerResultFromObj(GameObject _obj)
        {
            ClickResult _result = null;
            int count = m_Answers.Count;
            // The loop does not stop at a match, so a later duplicate entry wins. If neither list
            // matches, the object's own ClickResult is returned.
            for (var i = 0; i < count; i++)
            {
                if (m_Answers[i].answerResult.gameObject == _obj)
                    _result = m_Answers[i].answerResult;
            }

            if (_result == null)
            {
                count = m_PairAnswers.Count;
                for (var i = 0; i < count; i++)
                {
                    if (m_PairAnswers[i].answerResult.gameObject == _obj)
                        _result = m_PairAnswers[i].answerResult;
                }
            }

            if (_result == null)
            {
                _result = _obj.GetComponent<ClickResult>();
            }

            return _result;
        }

        /// <summary>
        /// 拖动对象编号
        /// </summary>
        public int GetPairCode(GameObject _dragObj)
        {
            int count = m_Answers.Count;
            for (var i = 0; i < count; i++)
            {
                if (m_Answers[i].answerResult.gameObject == _dragObj)
                    return m_Answers[i].pairCode;
            }

            // 0 is returned for unknown objects, the same as a registered code of 0.
            return 0;
        }

        /// <summary>
        /// 检查是否为配对
        /// </summary>
        /// <returns></returns>
        public bool CheckIsPair(GameObject _dragObj, GameObject _pairObj)
        {
            // If the drag object is not found, code stays 0. The non-zero check below then makes
            // the result false.
            int code = 0;
            int count = m_Answers.Count;
            for (var i = 0; i < count; i++)
            {
                if (m_Answers[i].answerResult.gameObject == _dragObj)
                {
                    code = m_Answers[i].pairCode;
                    if (code == 0) // 如果是0的话，就不需要再去检查配对物体的code了
                        return false;
                }
            }

            count = m_PairAnswers.Count;
            for (var i = 0; i < count; i++)
            {
                // Only the first matching target decides. For example, drag code 2 against a
                // target with code 1 returns false.
                if (m_PairAnswers[i].answerResult.gameObject == _pairObj)
                {
                    if (m_PairAnswers[i].pairCode == code && m_PairAnswers[i].pairCode != 0)
                        return true;
                    else
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// 增加配对
        /// </summary>
        public void AddAnswer(string name, ClickResult cr_1, ClickResult cr_2, int pairCode)
        {
            // A null ClickResult skips that side, so an object without a ClickResult is never
            // registered.
            PairAnswer p_1 = null, p_2 = null;

            if (cr_1 != null)
            {
                p_1 = new PairAnswer()
                {
                    name = name,
                    answerResult = cr_1,
                    pairCode = pairCode,
                };

                m_Answers.Add(p_1);
            }

            if (cr_2 != null)
            {
                p_2 = new PairAnswer()
                {
                    name = name,
                    answerResult = cr_2,
                    pairCode = pairCode,
                };

                m_PairAnswers.Add(p_2);
            }
        }

        public void AddAnswer(string name, GameObject obj_1, GameObject obj_2, int pairCode)
        {
            ClickResult cr_1 = null;
            ClickResult cr_2 = null;
            if (obj_1 != null)
            {
                cr_1 = obj_1.GetComponent<ClickResult>();
            }

            if (obj_2 != null)
            {
                cr_2 = obj_2.GetComponent<ClickResult>();
            }

            AddAnswer(name, cr_1, cr_2, pairCode);
        }

        /// <summary>
        /// isPairList true adds obj as a target; false adds it as a draggable answer.
        /// </summary>
        public void AddAnswer(string name, GameObject obj, int pairCode, bool isPairList)
        {
            if (isPairList)
                AddAnswer(name, null, obj, pairCode);
            else
                AddAnswer(name, obj, null, pairCode);
        }

        /// <summary>
        /// Replaces each list with a new empty one; a list that is null stays null.
        /// </summary>
        public void DeleteAll()
        {
            if (m_Answers != null)
            {
                m_Answers.Clear();
                m_Answers = new List<PairAnswer>();
            }

            if (m_PairAnswers != null)
            {
                m_PairAnswers.Clear();
                m_PairAnswers = new List<PairAnswer>();
            }
        }
    }

    /// <summary>
    /// One entry in either list; name is the same on both sides of a pair.
    /// </summary>
    [System.Serializable]
    public class PairAnswer
    {
        public string name;
        public ClickResult answerResult;
        public int pairCode;
    }
}
