using System;

namespace CalcLibrary.WellDesign
{
    public class WCDetail : IWCDetail
    {

        public WCDetail()
            : base()
        {
        }

        public WCDetail(Double aTop, Double aBottom, Double aOD, Double aID,
            Object aTag, WCDetailType aDetailType)
        {
            fTop = aTop;
            fBottom = aBottom;
            fID = aID;
            fOD = aOD;
            fTag = aTag;
            fDetailType = aDetailType;
        }


        #region Private Fields

        private Double fTop;

        private Double fBottom;

        private Double fID;

        private Double fOD;

        // для внешних обработчиков
        private Object fTag;

        private WCDetailType fDetailType;
        #endregion Private Fields

        #region Public Methods

        #region Public Properties
        public Double Top
        {
            get { return fTop; }
            internal set { fTop = value; }
        }

        public Double Bottom
        {
            get { return fBottom; }
            internal set { fBottom = value; }
        }

        /// <summary>
        /// Внутренний внутренний диаметр трубы,
        /// Диаметр скважины в случае нахождения вне трубы
        /// Диаметр цемента, если тип детали - цемент
        /// Удельная плотность жидкости, если тип детали - жидкость
        /// </summary>
        public Double ID
        {
            get { return fID; }
            internal set { fID = value; }
        }

        /// <summary>
        /// Дифметр трубы
        /// </summary>
        public Double OD
        {
            get { return fOD; }
            internal set { fOD = value; }
        }

        /// <summary>
        /// Произвольная ссылка на объект, соответствующий данному интервалу
        /// </summary>
        public Object Tag
        {
            get { return fTag; }
            internal set { fTag = value; }
        }


        public WCDetailType DetailType
        {
            get { return fDetailType; }
            internal set { fDetailType = value; }
        }
        #endregion Public Properties

        #endregion Public Methods


    }
}
