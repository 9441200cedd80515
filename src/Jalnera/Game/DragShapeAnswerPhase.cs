/*
 * Passes the round's answers along. It takes the ShapePairAnswerList from the ReadyParam's level
 * and forwards it at once to the next phase inside a PairShapeParams. If any link is missing, the
 * previous field value is forwarded instead; that value is null after Purge.
 */
namespace Jalnera.Game
{
    public class DragShapeAnswerPhase : GamePhase
    {
        private ShapePairAnswerList m_ShapePairAnswerList;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            var readyParam = param as ReadyParam;
            if (readyParam != null)
            {
                var level = readyParam.levelParam;
                if (level != null && level.answer != null)
                {
                    // If answer is not a ShapePairAnswerList, the as-cast stores null.
                    m_ShapePairAnswerList = level.answer as ShapePairAnswerList;
                }
            }

            
            PairShapeParams pairShapeParams = new PairShapeParams();
            pairShapeParams.answerList = m_ShapePairAnswerList;
            Next(pairShapeParams);
        }

        protected override void Purge()
        {
            base.Purge();
            // Clears the list so the next start does not reuse it.
            m_ShapePairAnswerList = null;
        }
    }

    public class PairShapeParams : IGamePhaseParam
    {
        public ShapePairAnswerList answerList;
    }
}
