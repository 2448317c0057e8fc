/*
 * Picks a rendering quality category for the running hardware when the component wakes.
 * DetectDevice guesses a Device from processor count, clock speed and memory. SelectCategory then
 * looks that device up in an inspector-edited device-to-category table, falling back to
 * defaultCategory. Both results are exposed read-only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
	public class QualityManager : Manager<QualityManager>
	{
        /// <summary>
        /// Order matters here: SelectCategory compares devices by their numeric position in this
        /// list, so inserting or reordering members changes which table entry a device resolves to.
        /// </summary>
        public enum Device
		{
			iPad2Gen,
			iPhone4S,
			iPad3Gen,
			iPhone5,
			iPodTouch5Gen,
			iPadMini1Gen,
			iPad4Gen,
			iPhone5C,
			iPhone5S,
			iPadAir1,
			iPadMini2Gen,
			iPhone6,
			iPhone6Plus,
			iPadMini3Gen,
			iPadAir2,
			iPhone6S,
			iPhone6SPlus,
			iPadMini4Gen,
			iPadPro1Gen,
			iPhoneUnknown,
			iPadUnknown,
			iPodTouchUnknown,
			iOSUnknown,
			AndroidS3,
			AndroidS4,
			AndroidS5,
			AndroidS6,
			AndroidS7,
			AndroidUnknown,
			Windows,
			Mac,
			PS4,
			XboxOne,
			DeviceUnknown
		}

		public enum Category
		{
			Fastest,
			Fast,
			Simple,
			Good,
			Beautiful,
			Fantastic
		}

		[Serializable]
		class CategoryForDeviceDictionary : UDictionary<Device, Category> { }

		Device				currentDevice;
        public Category     defaultCategory;
        Category			currentCategory;

        public bool overrideEditorDevice;
        public Device overridedEditorDevice;

        public bool overrideEditorCategory;
        public Category overridedEditorCategory;

		[SerializeField]
		CategoryForDeviceDictionary		categoryForDevice = new CategoryForDeviceDictionary();
		
		public Device CurrentDevice
		{
			get
			{
				return currentDevice;
			}
		}

		public Category CurrentCategory
		{
			get
			{
				return currentCategory;
			}
		}

		/// <summary>
		/// Detection must run first because SelectCategory reads currentDevice.
		/// </summary>
		void Awake ()
		{
			DetectDevice ();
			SelectCategory ();
		}

		/// <summary>
		/// Every branch below overwrites the initial value, so the result is always one of the
		/// Android members. Frequency is in MHz and memory in MB, as SystemInfo reports them.
		/// </summary>
		void DetectDevice ()
		{
			currentDevice = Device.DeviceUnknown;

			if (SystemInfo.processorCount <= 2)
			{
				currentDevice = Device.AndroidS3;
			}
			else if (SystemInfo.processorCount <= 4)
			{
				// Tests run top-down and the first match wins: 4 cores at 1850 MHz with 1900 MB
				// fails the first test (not below 1800) and lands on AndroidS4.
				if (SystemInfo.processorFrequency < 1800f && SystemInfo.systemMemorySize <= 2000f)
				{
					currentDevice = Device.AndroidS3;
				}
				else if (SystemInfo.processorFrequency <= 1900f && SystemInfo.systemMemorySize <= 2000f)
				{
					currentDevice = Device.AndroidS4;
				}
				else if (SystemInfo.processorFrequency <= 2000f && SystemInfo.systemMemorySize <= 2000f)
				{
					currentDevice = Device.AndroidS5;
				}
				else if (SystemInfo.processorFrequency <= 2000f && SystemInfo.systemMemorySize <= 3000f)
				{
					currentDevice = Device.AndroidS6;
				}
				else if (SystemInfo.processorFrequency <= 2200 && SystemInfo.systemMemorySize <= 4000f)
				{
					currentDevice = Device.AndroidS7;
				}
				else
				{
					currentDevice = Device.AndroidUnknown;
				}
			}
			else
			{
				currentDevice = Device.AndroidUnknown;
			}
		}

		/// <summary>
		/// Takes the table entry with the smallest device ordinal not below the current one. With
		/// entries AndroidS3 and AndroidS6, a detected AndroidS4 sorts past AndroidS3 and takes
		/// AndroidS6's category.
		/// </summary>
		void SelectCategory ()
		{
			List<int> deviceList = new List<int> (categoryForDevice.Count);
			foreach (KeyValuePair<Device, Category> pair in categoryForDevice)
			{
				deviceList.Add ((int)pair.Key);
			}

			deviceList.Sort ();

			bool findCategory = false;
			for (int i = 0; i < deviceList.Count; i++)
			{
				if ((int)currentDevice <= deviceList[i])
				{
					currentCategory = categoryForDevice[(Device)deviceList[i]];
					findCategory = true;
					break;
				}
			}

			// Reached when the table is empty or every key sorts before the current device, for
			// example AndroidUnknown against keys AndroidS3 to AndroidS7.
			if (findCategory == false)
			{
				currentCategory = defaultCategory;
			}
		}
	}
}
