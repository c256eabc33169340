/*
 * Floor plan templates come in two forms. FloorPlanTemplate has int ids and a dynamic course info
 * field and is used by the list reply. GF_FloorPlanTemplate has long ids and an IsSelected flag
 * that raises change events. GF_FloorPlanTemplate also nests the list and save reply types, so
 * they are named through it; for example, the template in
 * GF_FloorPlanTemplate.SaveFloorPlanResponseBody sits at Record.FloorPlanTemplate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class FloorPlanTemplate
    {
        public int Id { get; set; }
        public int? ClubId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Holds the whole plan as one string, and nothing here parses it.
        /// </summary>
        public string FloorPlan { get; set; }
        public string FloorPlanType { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        /// <summary>
        /// Typed dynamic, so any member read on it is resolved only at run time.
        /// </summary>
        public dynamic GF_CourseInfo { get; set; }
    }

    public class FloorPlanTemplateResponseBody
    {
        public List<FloorPlanTemplate> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }


    public class GF_FloorPlanTemplate : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public long Id { get; set; }
        public long? ClubId { get; set; }
        public string Title { get; set; }
        public string FloorPlan { get; set; }
        public string FloorPlanType { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Notifies on every set, even with the same value. No other property of this class
                // raises an event.
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public class FloorPlanTemplateListData
        {
            public List<GF_FloorPlanTemplate> FloorPlanTemplates { get; set; }
        }

        public class SaveFloorPlanResponseBody
        {
            public GetSaveFloorPlanTemplate Record { get; set; }
        }

        public class GetSaveFloorPlanTemplate
        {
            public GF_FloorPlanTemplate FloorPlanTemplate { get; set; }
        }
    }
}
