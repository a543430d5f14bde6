/*
 * Turns a multi-binding's sample name and sample ID into display text, preferring the given name
 * and otherwise looking the ID up in the shared ARAP_FontList.dsiListSampleData list.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace FontManagerClient
{
	public class OBVERO_SampleStrConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string strSampleName = value[0].ToString();
			string strSampleID = value[1].ToString();
			string strConvertName = string.Empty;
			// A non-empty name is used as it is, and only an empty one leads to the lookup by ID.
			if (!(string.IsNullOrEmpty(strSampleName)))
			{
				strConvertName = strSampleName;
			}
			else
			{
				//샘플명 정보 찾아서 표시하기.
				for (int i = 0; i < ARAP_FontList.dsiListSampleData.Count; i++)
				{
					// The first entry with a matching strSampleId is used, and with no match the
					// result stays an empty string.
					if (strSampleID == ARAP_FontList.dsiListSampleData[i].strSampleId)
					{
						strConvertName = ARAP_FontList.dsiListSampleData[i].strSampleName;
						break;
					}
				}
			}
			return strConvertName;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Conversion works one way only, so binding back to the source values throws.
			throw new NotSupportedException();
		}
	}
}
