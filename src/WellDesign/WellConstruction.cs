using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;

namespace CalcLibrary.WellDesign
{
    /// <summary>
    /// Класс для работы с конструкцией скважины
    /// при заполнении деталей конструкции необходимо соблюдать следующие правила:
    /// 1. Обсадные колонны добавляются от мантии к устью
    /// 2. При добавлении цементного моста - добавлять интервалы от низа к верху
    /// 3. При добавлении жидкости - добавлять интервалы независимо от бура, диаметра скважины
    ///     жидкость добавляется от полки жидкости до устья
    /// 4. Райзер, регулятор потока, перчатка добавляются за раз от самого низа до фланца ротора
    ///     между ними не могут образоваться кольцевые пространства
    /// 5. Колтюбинги и бурильные трубы добавляются за один раз от низа инструментальной сборки
    ///     до крюка буровой
    ///6. Если в результате внесения изменений, обсадная колонна подвисает в горизонтальном стволе
    ///     всем открытым участкам в этом интервале диаметр присваивается по размеру этой обсадной колонны
    ///     Таким образом происходит вырубание последующих изменений
    /// </summary>
    public class WellConstruction
    {

        #region Private Methods
        private List<WCDetail> fDetails = new List<WCDetail>();

        private List<WCDetail> fIntervals = new List<WCDetail>();

        /// <summary>
        /// Строим интервалы
        /// </summary>
        public void FillIntervals()
        {
            fIntervals.Clear();
            WCDetail currAnnular = null;
            // делаем список всех точек
            ArrayList depths = new ArrayList();
            foreach (WCDetail detail in fDetails)
            {
                if (!depths.Contains(detail.Top))
                    depths.Add(detail.Top);
                if (!depths.Contains(detail.Bottom))
                    depths.Add(detail.Bottom);
            }
            depths.Sort();
            double d, midDepth;
            WCDetailType detailType = WCDetailType.OpenHole;
            for (int i = 1; i < depths.Count; i++)
            {
                d = double.MaxValue;
                detailType = WCDetailType.OpenHole;
                midDepth = ((double)depths[i] + (double)depths[i - 1]) / 2;
                for (int j = 0; j < fDetails.Count; j++)
                {
                    if (midDepth > fDetails[j].Top && midDepth < fDetails[j].Bottom
                        && fDetails[j].ID <= d)
                    {
                        d = fDetails[j].ID;
                        detailType = fDetails[j].DetailType;
                    }
                }
                if (d != double.MaxValue)
                {
                    // если текущий интервал является продолжением предыдущего
                    if (currAnnular != null &&
                        currAnnular.Bottom == (double)depths[i - 1] &&
                        currAnnular.ID == d &&
                        currAnnular.DetailType == detailType)
                        // и если тип интервала такой же
                        currAnnular.Bottom = (double)depths[i];
                    else
                    {
                        currAnnular = new WCDetail((double)depths[i - 1], (double)depths[i],
                            double.MaxValue, d, null, detailType);
                        fIntervals.Add(currAnnular);
                    }
                }
            }
        }

        public void Clear()
        {
            fDetails.Clear();
            fIntervals.Clear();
        }

        /// <summary>
        /// Добавить отрезок обсадной колоны
        /// </summary>
        /// <param name="aTop"></param>
        /// <param name="aBottom"></param>
        /// <param name="aOD"></param>
        /// <param name="aID"></param>
        /// <param name="aData"></param>
        public void AddCasingSection(Double aTop, Double aBottom, Double aOD, Double aID, Object aData)
        {
            fDetails.Add(new WCDetail(aTop, aBottom, aOD, aID, aData, WCDetailType.CasingString));
        }


        /// <summary>
        /// Добавить отрезок труб, из которых может состоять буровая сборка
        /// или колтюбинг
        /// </summary>
        /// <param name="aTop"></param>
        /// <param name="aBottom"></param>
        /// <param name="aDm"></param>
        /// <param name="aData"></param>
        public void AddRun(Double aTop, Double aBottom, Double aDm,  Object aData)
        {
            Int32 i = 0;
            WCDetail newRec = null;
            while (i <= fDetails.Count - 1)
            {
                WCDetail readRow = fDetails[i];
                // если трубы внутри - тормозим и убираем трубы, если диаметр
                // обсадной колоны меньше диаметра ведущей трубы
                if (!((readRow.Top >= aBottom) || (readRow.Bottom <= aTop)))
                {
                    if (aDm > readRow.ID)
                    {
                        if (aTop > readRow.Top)
                        {
                            //создаем отрезок трубы от aTop до readRow.Bottom
                            newRec = new WCDetail()
                            {
                                Top = aTop,
                                Bottom = readRow.Bottom,
                                ID = readRow.ID,
                                OD = readRow.OD,
                                Tag = readRow.Tag,
                                DetailType = readRow.DetailType
                            };
                            fDetails.Insert(i + 1, newRec);
                            //обрезаем предыдущую трубу
                            readRow.Bottom = aTop;
                            // переходим на новый индекс
                            i++;
                            readRow = fDetails[i];
                        }
                        if (aBottom < readRow.Bottom)
                        {
                            //создаем отрезок трубы от aBottom до readRow.Bottom
                            newRec = new WCDetail()
                            {
                                Top = aBottom,
                                Bottom = readRow.Bottom,
                                ID = readRow.ID,
                                OD = readRow.OD,
                                Tag = readRow.Tag,
                                DetailType = readRow.DetailType
                            };
                            fDetails.Insert(i + 1, newRec);
                            //обрезаем предыдущую трубу
                            readRow.Bottom = aBottom;
                        }
                        if (readRow.OD <= aDm)
                        {
                            // если диаметр обсадной колонны меньше диаметра трубы,
                            // которую мы опускаем внутрь - уничтожаем обсадную колонну
                            fDetails.Remove(fDetails[i]);
                            continue;
                        }
                        else
                            // корректируем диаметр скважины
                            readRow.ID = aDm;
                    }
                }
                i++;
            }
            // формируем интервалы
            FillIntervals();
            double Ptop = double.MinValue;
            for (i = 0; i < fIntervals.Count; i++)
            {
                if (Ptop < fIntervals[i].Top)
                    if (aTop < fIntervals[i].Top && aBottom > Ptop)
                    // если интервал добавления был открытым стволом - дополняем
                    // открытый ствол
                        fDetails.Add(new WCDetail(
                            Math.Max(aTop, Ptop), Math.Min(aBottom, fIntervals[i].Top),
                            double.MaxValue, aDm, aData, WCDetailType.OpenHole));
                Ptop = fIntervals[i].Bottom;
            }
            if (Ptop < aBottom)
                fDetails.Add(new WCDetail(
                            Math.Max(aTop, Ptop), aBottom, double.MaxValue,
                            aDm, aData, WCDetailType.OpenHole));
        }

        /// <summary>
        /// Добавить цементный мост
        /// </summary>
        /// <param name="aTop"></param>
        /// <param name="aBottom"></param>
        /// <param name="aData"></param>
        public void AddCement(Double aTop, Double aBottom, Object aData)
        {
            FillIntervals();
            for (int i = 0; i < fIntervals.Count; i++)
                if (!(fIntervals[i].Top >= aBottom) &&
                        !(fIntervals[i].Bottom <= aTop) &&
                        fIntervals[i].ID > 0)
                    fDetails.Add(new WCDetail(
                        Math.Max(aTop, fIntervals[i].Top),
                        Math.Min(aBottom, fIntervals[i].Bottom),
                        fIntervals[i].ID, 0, aData, WCDetailType.Cement));

        }

        /// <summary>
        /// Добавить жидкости в сооружение
        /// </summary>
        /// <param name="aTop"></param>
        /// <param name="aBottom"></param>
        /// <param name="aData"></param>
        public void AddFluid(Double aTop, Double aBottom, Object aData)
        {
            FillIntervals();
            for (int i = 0; i < fIntervals.Count; i++)
                if (!(fIntervals[i].Top >= aBottom) &&
                        !(fIntervals[i].Bottom <= aTop))
                    fDetails.Add(new WCDetail(
                        Math.Max(aTop, fIntervals[i].Top),
                        Math.Min(aBottom, fIntervals[i].Bottom),
                        fIntervals[i].ID, 0, aData, WCDetailType.Fluid));

        }


        /// <summary>
        /// Добавить отрезок райзера
        /// </summary>
        /// <param name="aTop"></param>
        /// <param name="aBottom"></param>
        /// <param name="aOD"></param>
        /// <param name="aID"></param>
        /// <param name="aData"></param>
        public void AddRiser(Double aTop, Double aBottom, Double aOD, Double aID, Object aData)
        {
            fDetails.Add(new WCDetail(aTop, aBottom, aOD, aID, aData, WCDetailType.Riser));
        }
        /// <summary>
        /// Добавить отрезок БОП
        /// </summary>
        /// <param name="aTop"></param>
        /// <param name="aBottom"></param>
        /// <param name="aOD"></param>
        /// <param name="aID"></param>
        /// <param name="aData"></param>
        public void AddBOPStack(Double aTop, Double aBottom, Double aOD, Double aID, Object aData)
        {
            fDetails.Add(new WCDetail(aTop, aBottom, aOD, aID, aData, WCDetailType.BOPStack));
        }


        /// <summary>
        /// Получить глубину скважины - как наибольший бур
        /// </summary>
        /// <returns></returns>
        public Double GetDepth()
        {
            Double result = 0;
            foreach (WCDetail readRow in Details)
                result = Math.Max(result, readRow.Bottom);
            return result;
        }

        /// <summary>
        /// Получить максимальный диаметр обсадной колоны
        /// </summary>
        /// <returns></returns>
        public Double GetMaxDiameter()
        {
            Double result = 0;
            foreach (WCDetail readRow in Details)
                if (readRow.OD != double.MaxValue)
                    result = Math.Max(result, readRow.OD);
            return result;
        }

        #endregion Private Methods

        #region Public Methods
        #region Public Properties
        public List<WCDetail> Details
        {
            get { return fDetails; }
        }

        public List<WCDetail> Intervals
        {
            get { return fIntervals; }
        }
        #endregion Public Properties

        /// <summary>
        /// Скинуть информацию о конструкции
        /// </summary>
        /// <param name="filename"></param>
        public void DumpToFile(String filename)
        {
            StreamWriter writer = File.CreateText(filename);
            try
            {
                writer.WriteLine("DETAILS:");
                foreach (WCDetail detail in fDetails)
                {
                    writer.Write(detail.DetailType.ToString() + ": ");
                    writer.Write("Top: " + detail.Top.ToString() + ", ");
                    writer.Write("Bottom: " + detail.Bottom.ToString() + ", ");
                    writer.Write("OD: " + detail.OD.ToString() + ", ");
                    writer.WriteLine("ID: " + detail.ID.ToString() + ", ");

                }
                writer.WriteLine("INTERVALS:");
                foreach (WCDetail interval in fIntervals)
                {
                    writer.Write(interval.DetailType.ToString() + ": ");
                    writer.Write("Top: " + interval.Top.ToString() + ", ");
                    writer.Write("Bottom: " + interval.Bottom.ToString() + ", ");
                    writer.Write("OD: " + interval.OD.ToString() + ", ");
                    writer.WriteLine("ID: " + interval.ID.ToString() + ", ");
                }
            }
            finally
            {
                writer.Close();
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Метод генерирует данные о кольцевых пространствах в конструкции скважины
        /// </summary>
        /// <param name="aHoleSections">исходные интервалы описания конструкции ствола</param>
        /// <param name="aPipeSections">исходные интервалы описания обсадных колонн или лайнеров</param>
        /// <returns>возвращает список интервалов с информацией о кольцевых пространствах в конструкции скважины</returns>
        public static List<WCDetail> BuildAnnulars(IList aHoleSections, IList aPipeSections)
        {
            int i = 0, j = 0;
            IWCDetail hole, pipe;
            List<WCDetail> resultList = new List<WCDetail>();
            while ((i < aHoleSections.Count) && (j < aPipeSections.Count))
            {
                pipe = aPipeSections[j] as IWCDetail;
                hole = aHoleSections[i] as IWCDetail;
                // - определение типа кольцевого пространства

                if (hole.Top < pipe.Bottom && hole.Bottom > pipe.Top)
                {
                    // если глубина верха ствола меньше нижней границы обсадной колонны - создаем интервал кольца
                    var rec = new WCDetail();
                    resultList.Add(rec);
                    rec.Top = Math.Max(pipe.Top, hole.Top);
                    rec.Bottom = Math.Min(pipe.Bottom, hole.Bottom);
                    rec.OD = hole.ID;
                    rec.ID = pipe.OD;
                    rec.DetailType = hole.DetailType;
                }

                if (pipe.Bottom < hole.Bottom) j++;
                else if (pipe.Bottom == hole.Bottom)
                {
                    j++;
                    i++;
                }
                else i++;
            }
            return resultList;
        }
    }
}
