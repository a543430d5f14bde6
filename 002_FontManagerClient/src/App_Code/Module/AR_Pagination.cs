using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ServiceModel.Web;
using System.Reflection;

using FontManagerClient.Properties;

namespace FontManagerClient.App_Code.Module
{
    class AR_Pagination
    {
        // Pagination Information ( by FontsPerPage and PageNumBegin, PageNumEnd )
        //
        // Properties
        public static int intFontsPerPage = AR_Parameter.intFontsPerPage_Default;
        /// <summary>
        /// The visible page window is intPageNumNegative + intPageNumPositive + 1 pages wide,
        /// centred on the current page where it can be.
        /// </summary>
        public static int intPageNumNegative = AR_Parameter.intPageNumNegative_Default; // Pagination starts from intCurrentPage - intPageNumNegative
        public static int intPageNumPositive = AR_Parameter.intPageNumPositive_Default; // Pagination ends at intCurrentPage + intPageNumPositive
        public static int intTotalPages = 0; // Total Pages
        // Something to Show in the UI
        public static int intPageNumMin = 1; // Pagination Start Number
        public static int intPageNumMax = 1; // Pagination End Number
        public static int intCurrentPage = 1; // Current Page Number
        /// <summary>
        /// -1 marks that no page has been set yet. PG_SetDisplayedPagination overwrites both index
        /// fields.
        /// </summary>
        public static int intCurrentPageFontIndexMin = -1; // Corresponding Starting Index of AR_FontList.ltFilteredFontList
        public static int intCurrentPageFontIndexMax = -1; // Corresponding Last Index of AR_FontList.ltFilteredFontList

        public static int PG_SetPagination()
        {
            // This is a ceiling division, and an empty list still counts as one page. 25 fonts at
            // 10 per page gives 2, then 3; 0 fonts gives 0, then 1.
            intTotalPages = AR_FontList.ltFilteredFontList.Count / intFontsPerPage;
            if ((AR_FontList.ltFilteredFontList.Count % intFontsPerPage != 0) || (AR_FontList.ltFilteredFontList.Count == 0))
                intTotalPages++;

            return 0;
        }

        /// <summary>
        /// intNewPageNumber is assumed to be from 1 to intTotalPages. Call PG_SetPagination first
        /// so that intTotalPages matches the current filtered list.
        /// </summary>
        public static int PG_SetDisplayedPagination(int intNewPageNumber)
        {
            // intCurrentPage information
            intCurrentPage = intNewPageNumber;

            // intTempMinPageNum, intTempPageMaxNum for Begin and End of Corresponding StartPage and EndPage on the Page Pagination UI
            int intTempMinPageNum = intCurrentPage - intPageNumNegative;
            int intTempPageMaxNum = intCurrentPage + intPageNumPositive;
            //
            // 1. if "Total Pages > Pagination Number( intPageNumNegative + intPageNumPositive + 1 )" : Use Pagination Slice on the UI (Using a Pagination Window)
            // 
            if ((intPageNumNegative + intPageNumPositive + 1) < intTotalPages)
            {
                // Example with Negative 2, Positive 2 and 10 pages. Page 1 gives -1..3, which
                // shifts to 1..5. Page 10 gives 8..12, which shifts to 6..10.
                if (intTempMinPageNum < 1)
                {
                    // if the Page Slice goes below 1, add lack in the end (Moving the slice right)
                    intTempPageMaxNum += (1 - intTempMinPageNum);
                    intTempMinPageNum = 1;
                }
                // Both shifts cannot apply at once here, because the window is strictly narrower
                // than intTotalPages.
                if (intTempPageMaxNum > intTotalPages)
                {
                    // if the Page Slice goes beyond intTotalPages, subtract extra from the first (Moving the slice left)
                    intTempMinPageNum += (intTotalPages - intTempPageMaxNum);
                    intTempPageMaxNum = intTotalPages;
                }
            }
            //
            // 2. if "Total Pages <= Pagination Number( intPageNumNegative + intPageNumPositive + 1 )" : Use intTotalPages on the UI
            //
            else
            {
                // When every page fits in the window, it is simply clamped to 1..intTotalPages,
                // for example 1..3 when there are 3 pages. The strict < above sends a list whose
                // page count equals the window width to this branch.
                intTempMinPageNum = 1;
                intTempPageMaxNum = intTotalPages;
            }

            intPageNumMin = intTempMinPageNum;
            intPageNumMax = intTempPageMaxNum;

            // Page 3 at 10 per page gives indexes 20..29. With only 25 fonts the maximum clamps to
            // 24. With an empty list the range is 0..-1, so a loop from min to max runs zero
            // times.
            intCurrentPageFontIndexMin = intFontsPerPage * (intNewPageNumber - 1);
            intCurrentPageFontIndexMax = Math.Min((intFontsPerPage * intNewPageNumber) - 1, AR_FontList.ltFilteredFontList.Count - 1); // Check Length of array also

            return 0;
        }
    }
}
