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

// Each entry is a RawPOI of the app plus the slug of its path.
var locations = JsonSerializer.Deserialize<List<Dictionary<string, JsonElement>>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "pois.json")));

var app = WebApplication.Create(args);

app.MapGet("/cardiowalkcms/locations", (HttpRequest request, string slug, int? page) =>
{
	var all = locations.Where(l => l["slug"].GetString() == slug).ToList();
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
		results = all.Skip((current - 1) * PageSize).Take(PageSize).Select(l => l.Where(f => f.Key != "slug").ToDictionary(f => f.Key, f => f.Value))
	};
});

app.Run();
