/*
 * Keeps the list of HoleSection objects owned by one HCPTProject, which sections reach through
 * Owner to flag changes and read mud readings. ClearResults resets every member's results. Setting
 * UnitSystem pushes the value into each member.
 */
using System;
using System.Collections.Generic;

namespace CalcLibrary.HCTS
{
    [Serializable]
    public class HoleSections : List<HoleSection>
    {
        #region Конструкторы

        public HoleSections(HCPTProject aOwner)
        {
            FOwner = aOwner;
        }

        #endregion

        #region Данные

        private HCPTProject FOwner;

        private UnitSystem fUnitSystem = UnitSystem.OilField;

        #endregion

        #region Свойства
        /// <summary>
        /// Владелец коллекции
        /// </summary>
        public HCPTProject Owner
        {
            get
            {
                return FOwner;
            }
        }

        #endregion

        #region Методы
        /// <summary>
        /// Обнуление расчитанных характеристик
        /// </summary>
        public void ClearResults()
        {
            foreach (HoleSection lElement in this)
            {
                lElement.ClearResults();
            }
        }

        /// <summary>
        /// Еденицы измерения
        /// </summary>
        public UnitSystem UnitSystem
        {
            get
            {
                return fUnitSystem;
            }
            set
            {
                // Members are updated first. Sections added later pick up the value only through
                // the HoleSection constructor, and only when the list already has members.
                foreach (HoleSection lSection in this)
                    lSection.UnitSystem = value;
                fUnitSystem = value;
            }
        }

        #endregion
    }
}
