/*
 * Holds one country's code, names, coordinates and languages as a plain serializable record, so
 * Unity can show and store it in the inspector. The three constructors differ only in how much
 * they fill. Without coordinates lng and lat stay 0, and without languages the list stays empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// A container to store all available information about a country

// ISO 3166-1:     http://de.wikipedia.org/wiki/ISO_3166-1
// ISO 639-2:      http://de.wikipedia.org/wiki/ISO_639-2
// ISO 639-1 codes http://www.loc.gov/standards/iso639-2/php/code_list.php

[System.Serializable]
public class CountryInfo {
	public float lng;
	public float lat;
	public string countryCode = string.Empty;
	public string countryName = string.Empty;
	public string continentName = string.Empty;
	/// <summary>
	/// Created with the object so it is never null; only the six-argument constructor appends to
	/// it.
	/// </summary>
	public List<string> languages = new List<string>();
	
	public CountryInfo(string newCountryCode, string newCountryName, string newContinentName) {
		countryCode = newCountryCode;
		countryName = newCountryName;
		continentName = newContinentName;
		lng = 0.0f;
		lat = 0.0f;
	}
	
	public CountryInfo(string newCountryCode, string newCountryName, string newContinentName, float newLng, float newLat) {
		countryCode = newCountryCode;
		countryName = newCountryName;
		continentName = newContinentName;
		lng = newLng;
		lat = newLat;
	}
	
	public CountryInfo(string newCountryCode, string newCountryName, string newContinentName, float newLng, float newLat, string[] newLanguages) {
		countryCode = newCountryCode;
		countryName = newCountryName;
		continentName = newContinentName;
		lng = newLng;
		lat = newLat;
		// Copies each entry into the list rather than keeping the array; a null array throws here.
		for (int a=0; a<newLanguages.Length; a++) languages.Add(newLanguages[a]);
	}
}
