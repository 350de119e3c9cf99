/*
 * Reads a province, city, district and school hierarchy from an XML file, loading the file anew on
 * each call. Each Read method builds an XPath that narrows by the Code attribute at each level,
 * then maps every matched element's Name and Code attributes to a small class. A missing attribute
 * gives a null property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace EvreTix.BLL
{
    public class School
    {
        public List<province> readProvince(string path)
        {
            return Select(path, "/SystemData/Province")
                .Select(e => new province { Name = (string)e.Attribute("Name"), Code = (string)e.Attribute("Code") }).ToList();
        }

        public List<Pcity> ReadCity(string path, string provinceCode)
        {
            // Fcode records the province code the cities were found under.
            return Select(path, CityPath(provinceCode))
                .Select(e => new Pcity { Name = (string)e.Attribute("Name"), Code = (string)e.Attribute("Code"), Fcode = provinceCode }).ToList();
        }

        public List<Pdistrict> ReadDistrict(string path, string provinceCode, string cityCode)
        {
            return Select(path, DistrictPath(provinceCode, cityCode))
                .Select(e => new Pdistrict { Name = (string)e.Attribute("Name"), Dcode = (string)e.Attribute("Code") }).ToList();
        }

        public List<Pschool> ReadSchool(string path, string provinceCode, string cityCode, string districtCode)
        {
            // Adds the district predicate to the district path, then steps down to School
            // elements.
            return Select(path, DistrictPath(provinceCode, cityCode) + "[@Code='" + districtCode + "']/School")
                .Select(e => new Pschool { Name = (string)e.Attribute("Name"), Scode = (string)e.Attribute("Code") }).ToList();
        }

        private static string CityPath(string provinceCode)
        {
            // For provinceCode 11 this yields /SystemData/Province[@Code='11']/City.
            return "/SystemData/Province[@Code='" + provinceCode + "']/City";
        }

        private static string DistrictPath(string provinceCode, string cityCode)
        {
            // Builds on CityPath, so a district match needs both the province and city codes to
            // agree.
            return CityPath(provinceCode) + "[@Code='" + cityCode + "']/District";
        }

        private static IEnumerable<XElement> Select(string path, string xpath)
        {
            // XPathSelectElements returns an empty sequence when nothing matches, so each Read
            // method then returns an empty list.
            return XDocument.Load(path).XPathSelectElements(xpath);
        }
    }

    public class province
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }

    public class Pcity
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Fcode { get; set; }
    }

    public class Pdistrict
    {
        public string Name { get; set; }
        public string Dcode { get; set; }
    }

    public class Pschool
    {
        public string Name { get; set; }
        public string Scode { get; set; }
    }

    public class District
    {
    }
}
