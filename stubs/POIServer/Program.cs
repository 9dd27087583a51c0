// Stand-in for the CardioWalk CMS that serves /cardiowalkcms/locations: points of interest by path slug, in pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;

const int PageSize = 3;

var locations = JsonSerializer.Deserialize<List<Location>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "pois.json")));

var app = WebApplication.Create(args);

app.MapGet("/cardiowalkcms/locations", (HttpRequest request, string slug, int? page) =>
{
	var all = locations.Where(l => l.slug == slug).ToList();
	var current = page ?? 1;
	// Links keep the scheme, host and path the request came to, and its other query parameters.
	Func<int, string> link = n =>
	{
		var query = new QueryBuilder(request.Query.Where(q => q.Key != "page")) { { "page", n.ToString() } };
		return request.Scheme + "://" + request.Host + request.PathBase + request.Path + query;
	};
	return new
	{
		count = all.Count,
		next = current * PageSize < all.Count ? link(current + 1) : null,
		previous = current > 1 ? link(current - 1) : null,
		// Declared as RawPoi, so the slug is left out of the results.
		results = all.Skip((current - 1) * PageSize).Take(PageSize).ToList<RawPoi>()
	};
});

app.Run();

class RawPoi
{
	public string title { get; set; }
	public string coordinate { get; set; }
	public string address { get; set; }
	public string orari { get; set; }
	public string description { get; set; }
	public string category { get; set; }
	public string phone_number { get; set; }
	public string mail { get; set; }
	public string web_site { get; set; }
	public string updated { get; set; }
}

class Location : RawPoi
{
	public string slug { get; set; }
}
