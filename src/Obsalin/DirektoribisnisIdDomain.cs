/*
 * Holds one scraped company's fields as plain properties, with the category and facility lists
 * starting empty, and turns the whole object into JSON through Json.NET.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Obsalin
{
    /// <summary>
    /// One company as the list pages and their cards show it.
    /// </summary>
    public class DirektoribisnisIdDomain
    {
        public string MetaDataSource { get; set; }
        public string UrlCompany { get; set; }
        public string BussinessName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string UrlCategory { get; set; }
        public string UrlFacilities { get; set; }
        public List<string> ListGetCategory { get; set; } = new List<string>();
        public List<string> ListGetFacilities { get; set; } = new List<string>();
        public DateTime CrawlingTime { get; set; }

        public string JsonSerializer()
        {
            // Every public property is written, so both lists become JSON arrays and CrawlingTime
            // an ISO 8601 date; a CrawlingTime never set comes out as DateTime.MinValue.
            return JsonConvert.SerializeObject(this);
        }
    }
}
