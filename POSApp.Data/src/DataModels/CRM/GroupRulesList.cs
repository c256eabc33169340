/*
 * Models customer-group rules as the server returns them. The response's Record holds an
 * observable list of GroupRules, and each one carries its rule both as a raw RuleJson string and
 * as a RuleJson object tree of Rule and RuleValue entries. Nothing in this file converts between
 * the two forms.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.CRM
{
    public class GroupRulesListResponseBody
    {
        public CustomersGroupRules Record { get; set; }
        public string Message { get; set; }
        public int Status { get; set; }
    }

    public class CustomersGroupRules
    {
        public ObservableCollection<GroupRules> GroupRules { get; set; }
    }

    
  
    public class GroupRules : INotifyPropertyChanged
    {
        public long Id { get; set; }
        public long CustomerGroupId { get; set; }
        public string RuleJson { get; set; }
        /// <summary>
        /// These are private auto-properties, and Newtonsoft.Json's default settings skip
        /// non-public members, so they are neither filled nor written.
        /// </summary>
        DateTime CreatedAt { get; set; }
        DateTime UpdatedAt { get; set; }
      
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// None of the auto-properties in this class call this method, so listeners hear of a
        /// change only when code calls it explicitly.
        /// </summary>
        public  void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public RuleJson RuleJsons { get; set; }
        public string RuleType { get; set; }
        public string RuleValues { get; set; }

    }

    public class RuleValue
    {
        public long Class { get; set; }
    }

    public class Rule
    {
        public string RuleType { get; set; }
        public List<RuleValue> RuleValues { get; set; }
    }

    public class RuleJson
    {
        public List<Rule> Rules { get; set; }
    }
}
