/*
 * Holds a fixed table of named places as one string, which Program passes to Tsp.FindRoute. Each
 * record is a name followed by two comma-separated numbers, and records are joined by carriage
 * return and line feed, with none after the last.
 */
namespace CudafyTsp
{
    internal class Cities
    {
        /// <summary>
        /// The first twelve records carry the same numbers, in the same order, as Tsp's _latitudes
        /// and _longitudes arrays, so the first number is latitude and the second is a longitude
        /// magnitude with no sign. Names repeat for different places, such as Charleston, Portland
        /// and Springfield, so a record is told apart by its coordinates or position, not by its
        /// name. Some numbers have no decimal part, such as 34 for Columbia and 105 for Denver, so
        /// anything reading the list must accept integer forms. Names contain spaces but no commas,
        /// so splitting a record on commas yields exactly three fields.
        /// </summary>
        public static string List = "Albany,42.67,73.75\r\n" +
                                     "Albuquerque,35.08,106.65\r\n" +
                                     "Amarillo,35.18,101.83\r\n" +
                                     "Anchorage,61.22,149.9\r\n" +
                                     "Atlanta,33.75,84.38\r\n" +
                                     "Austin,30.27,97.73\r\n" +
                                     "Baker,44.78,117.83\r\n" +
                                     "Baltimore,39.3,76.63\r\n" +
                                     "Bangor,44.8,68.78\r\n" +
                                     "Birmingham,33.5,86.83\r\n" +
                                     "Bismarck,46.8,100.78\r\n" +
                                     "Boise,43.6,116.22\r\n" +
                                     "Boston,42.35,71.08\r\n" +
                                     "Buffalo,42.92,78.83\r\n" +
                                     "Carlsbad,32.43,104.25\r\n" +
                                     "Charleston,32.78,79.93\r\n" +
                                     "Charleston,38.35,81.63\r\n" +
                                     "Charlotte,35.23,80.83\r\n" +
                                     "Cheyenne,41.15,104.87\r\n" +
                                     "Chicago,41.83,87.62\r\n" +
                                     "Cincinnati,39.13,84.5\r\n" +
                                     "Cleveland,41.47,81.62\r\n" +
                                     "Columbia,34,81.03\r\n" +
                                     "Columbus,40,83.02\r\n" +
                                     "Dallas,32.77,96.77\r\n" +
                                     "Denver,39.75,105\r\n" +
                                     "Des Moines,41.58,93.62\r\n" +
                                     "Detroit,42.33,83.05\r\n" +
                                     "Dubuque,42.52,90.67\r\n" +
                                     "Duluth,46.82,92.08\r\n" +
                                     "Eastport,44.9,67\r\n" +
                                     "El Centro,32.63,115.55\r\n" +
                                     "El Paso,31.77,106.48\r\n" +
                                     "Eugene,44.05,123.08\r\n" +
                                     "Fargo,46.87,96.8\r\n" +
                                     "Flagstaff,35.22,111.68\r\n" +
                                     "Fort Worth,32.72,97.32\r\n" +
                                     "Fresno,36.73,119.8\r\n" +
                                     "Grand Junction,39.08,108.55\r\n" +
                                     "Grand Rapids,42.97,85.67\r\n" +
                                     "Havre,48.55,109.72\r\n" +
                                     "Helena,46.58,112.03\r\n" +
                                     "Honolulu,21.3,157.83\r\n" +
                                     "Hot Springs,34.52,93.05\r\n" +
                                     "Houston,29.75,95.35\r\n" +
                                     "Idaho Falls,43.5,112.02\r\n" +
                                     "Indianapolis,39.77,86.17\r\n" +
                                     "Jackson,32.33,90.2\r\n" +
                                     "Jacksonville,30.37,81.67\r\n" +
                                     "Juneau,58.3,134.4\r\n" +
                                     "Kansas City,39.1,94.58\r\n" +
                                     "Key West,24.55,81.8\r\n" +
                                     "Knoxville,35.95,83.93\r\n" +
                                     "Las Vegas,36.17,115.2\r\n" +
                                     "Lewiston,46.4,117.03\r\n" +
                                     "Lincoln,40.83,96.67\r\n" +
                                     "Long Beach,33.77,118.18\r\n" +
                                     "Los Angeles,34.05,118.25\r\n" +
                                     "Louisville,38.25,85.77\r\n" +
                                     "Manchester,43,71.5\r\n" +
                                     "Memphis,35.15,90.05\r\n" +
                                     "Miami,25.77,80.2\r\n" +
                                     "Milwaukee,43.03,87.92\r\n" +
                                     "Minneapolis,44.98,93.23\r\n" +
                                     "Mobile,30.7,88.05\r\n" +
                                     "Montgomery,32.35,86.3\r\n" +
                                     "Montpelier,44.25,72.53\r\n" +
                                     "Nashville,36.17,86.78\r\n" +
                                     "Newark,40.73,74.17\r\n" +
                                     "New Orleans,29.95,90.07\r\n" +
                                     "New York,40.78,73.97\r\n" +
                                     "Nome,64.42,165.5\r\n" +
                                     "Oakland,37.8,122.27\r\n" +
                                     "Oklahoma City,35.43,97.47\r\n" +
                                     "Omaha,41.25,95.93\r\n" +
                                     "Philadelphia,39.95,75.17\r\n" +
                                     "Phoenix,33.48,112.07\r\n" +
                                     "Pierre,44.37,100.35\r\n" +
                                     "Pittsburgh,40.45,79.95\r\n" +
                                     "Portland,43.67,70.25\r\n" +
                                     "Portland,45.52,122.68\r\n" +
                                     "Providence,41.83,71.4\r\n" +
                                     "Raleigh,35.77,78.65\r\n" +
                                     "Reno,39.5,119.82\r\n" +
                                     "Richfield,38.77,112.08\r\n" +
                                     "Richmond,37.55,77.48\r\n" +
                                     "Roanoke,37.28,79.95\r\n" +
                                     "Sacramento,38.58,121.5\r\n" +
                                     "Savannah,32.08,81.08\r\n" +
                                     "Seattle,47.62,122.33\r\n" +
                                     "Shreveport,32.47,93.7\r\n" +
                                     "Sitka,57.17,135.25\r\n" +
                                     "Spokane,47.67,117.43\r\n" +
                                     "Springfield,39.8,89.63\r\n" +
                                     "Springfield,42.1,72.57\r\n" +
                                     "Springfield,37.22,93.28\r\n" +
                                     "Syracuse,43.03,76.13\r\n" +
                                     "Tampa,27.95,82.45\r\n" +
                                     "Toledo,41.65,83.55\r\n" +
                                     "Tulsa,36.15,95.98\r\n" +
                                     "Washington,38.88,77.03\r\n" +
                                     "Wichita,37.72,97.28\r\n" +
                                     "Wilmington,34.23,77.95";
    }
}
