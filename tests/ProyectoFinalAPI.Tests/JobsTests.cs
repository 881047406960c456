using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace ProyectoFinalAPI.Tests
{
    public class JobsTests : IClassFixture<ApiFixture>
    {
        private static readonly HttpMethod Get = HttpMethod.Get, Post = HttpMethod.Post, Put = HttpMethod.Put, Delete = HttpMethod.Delete;
        private readonly ApiFixture _api;

        public JobsTests(ApiFixture api)
        {
            _api = api;
        }

        private async Task<JsonNode> Json(HttpMethod method, string url, object body = null)
        {
            return JsonNode.Parse(await _api.Call(method, url, body));
        }

        private async Task<int[]> Ids(string url)
        {
            return (await Json(Get, url)).AsArray().Select(e => (int)e["id"]).ToArray();
        }

        private async Task<int> Create(string url, object body)
        {
            return (int)(await Json(Post, url, body))["id"];
        }

        [Fact]
        public async Task Start_CreatesTheDatabaseWithTheSeededStatuses()
        {
            var statuses = (await Json(Get, "/Status")).AsArray();
            Assert.Equal("Active", (string)statuses.Single(s => (int)s["id"] == 1)["name"]);
            Assert.Equal("Inactive", (string)statuses.Single(s => (int)s["id"] == 2)["name"]);
        }

        [Fact]
        public async Task SignUpAndLogIn_TheTokenOpensProtectedCalls()
        {
            var client = _api.CreateClient();
            var user = JsonNode.Parse(await _api.Call(Post, "/User", new { username = "ana", password = "secret" }, client: client));
            Assert.Equal(1, (int)user["statusID"]);
            Assert.Equal("Invalid username or password",
                await _api.Call(Post, "/Login", new { username = "ana", password = "wrong" }, HttpStatusCode.BadRequest, client));
            await _api.Call(Post, "/Institution", new { name = "School" }, HttpStatusCode.Unauthorized, client);
            foreach (var url in new[] { "/User", "/User/1", "/Log", "/Log/1", "/GetStudentsBySectionId/1", "/GetAllUserSections" })
            {
                await _api.Call(Get, url, expected: HttpStatusCode.Unauthorized, client: client);
            }

            var token = await _api.Call(Post, "/Login", new { username = "ana", password = "secret" }, client: client);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            await _api.Call(Post, "/Institution", new { name = "School" }, client: client);
        }

        [Fact]
        public async Task Users_PutPublishesToEachOfTheUsersInstitutions()
        {
            var institution = await Create("/Institution", new { name = "School" });
            var id = await Create("/User", new { username = "ben", password = "pw" });
            await Json(Post, "/UserInstitutions", new { userId = id, institutionId = institution });
            Assert.Contains(id, await Ids("/User"));

            await Json(Put, "/User", new { id, username = "benito", password = "pw", statusID = 1 });
            Assert.Equal("benito", (string)(await Json(Get, $"/User/{id}"))["username"]);
            Assert.Contains("\"Username\":\"benito\"", _api.Published($"{institution}_User_PUT"));

            Assert.Equal("true", await _api.Call(Delete, $"/User/{id}"));
            await _api.Call(Get, $"/User/{id}", expected: HttpStatusCode.BadRequest);
        }

        [Theory]
        [InlineData("Institution", "name", "School", "College")]
        [InlineData("SectionTopic", "topicId", 1, 2)]
        [InlineData("UserRole", "roleId", 1, 2)]
        [InlineData("PiServer", "name", "pi-1", "pi-2")]
        [InlineData("Log", "message", "started", "stopped")]
        public async Task PlainCrud(string entity, string field, object value, object changed)
        {
            var created = await Json(Post, $"/{entity}", new Dictionary<string, object> { [field] = value });
            var id = (int)created["id"];
            created[field] = JsonSerializer.SerializeToNode(changed);
            await Json(Put, $"/{entity}", created);
            Assert.Contains(id, await Ids($"/{entity}"));
            Assert.Equal(changed.ToString(), (await Json(Get, $"/{entity}/{id}"))[field].ToString());

            Assert.Equal("true", await _api.Call(Delete, $"/{entity}/{id}"));
            await _api.Call(Get, $"/{entity}/{id}", expected: HttpStatusCode.BadRequest);
        }

        [Fact]
        public async Task Licenses_PostWithoutACodeGetsAGuid()
        {
            var institution = await Create("/Institution", new { name = "School" });
            Assert.Equal("given-code", (string)(await Json(Post, "/License", new { code = "given-code", institutionId = institution }))["code"]);
            var code = (string)(await Json(Post, "/License", new { institutionId = institution }))["code"];
            Assert.True(Guid.TryParse(code, out _));
            Assert.Contains((await Json(Get, "/License")).AsArray(), l => (string)l["code"] == code);

            var other = await Create("/Institution", new { name = "College" });
            await Json(Put, "/License", new { code, institutionId = other });
            Assert.Equal(other, (int)(await Json(Get, $"/License/{code}"))["institutionId"]);

            Assert.Equal("true", await _api.Call(Delete, $"/License/{code}"));
            await _api.Call(Get, $"/License/{code}", expected: HttpStatusCode.BadRequest);
        }

        [Theory]
        [InlineData("Role")]
        [InlineData("Status")]
        [InlineData("Subject")]
        [InlineData("Topic")]
        public async Task PublishingCrud_PublishesToEveryInstitution(string entity)
        {
            var institutions = new[] { await Create("/Institution", new { name = "A" }), await Create("/Institution", new { name = "B" }) };
            var created = await Json(Post, $"/{entity}", new { name = "Maths" });
            var id = (int)created["id"];
            Assert.All(institutions, i => Assert.Contains($"\"Id\":{id},\"Name\":\"Maths\"", _api.Published($"{i}_{entity}_POST")));

            created["name"] = "Algebra";
            await Json(Put, $"/{entity}", created);
            Assert.Contains(id, await Ids($"/{entity}"));
            Assert.Equal("Algebra", (string)(await Json(Get, $"/{entity}/{id}"))["name"]);
            Assert.All(institutions, i => Assert.Contains("\"Name\":\"Algebra\"", _api.Published($"{i}_{entity}_PUT")));

            Assert.Equal("true", await _api.Call(Delete, $"/{entity}/{id}"));
            Assert.All(institutions, i => Assert.Equal(id.ToString(), _api.Published($"{i}_{entity}_DELETE")));
            await _api.Call(Get, $"/{entity}/{id}", expected: HttpStatusCode.BadRequest);
        }

        [Fact]
        public async Task Topics_LookUpBySubjectCourseAndSection()
        {
            var topic = await Create("/Topic", new { name = "Fractions", subjectId = 7001, courseId = 7002 });
            var other = await Create("/Topic", new { name = "Decimals", subjectId = 7011, courseId = 7012 });
            await Json(Post, "/SectionTopic", new { sectionId = 7003, topicId = topic });
            await Json(Post, "/SectionTopic", new { sectionId = 7013, topicId = other });

            Assert.Equal(new[] { topic }, await Ids("/GetTopicsBySubjectId/7001"));
            Assert.Equal(new[] { topic }, await Ids("/GetTopicsByCourseId/7002"));
            Assert.Equal(new[] { topic }, await Ids("/GetTopicsBySectionId/7003"));
        }

        [Fact]
        public async Task SectionHeaders_PublishToTheirInstitution_AndADeletedSectionLeavesTheLookUps()
        {
            var institution = await Create("/Institution", new { name = "School" });
            var section = await Json(Post, "/SectionHeader", new { name = "1A", institutionId = institution, statusID = 1 });
            var id = (int)section["id"];
            Assert.Contains("\"Name\":\"1A\"", _api.Published($"{institution}_SectionHeader_POST"));
            section["name"] = "1B";
            await Json(Put, "/SectionHeader", section);
            Assert.Contains("\"Name\":\"1B\"", _api.Published($"{institution}_SectionHeader_PUT"));
            Assert.Contains(id, await Ids("/SectionHeader"));

            var user = await Create("/User", new { username = "carla", password = "pw" });
            await Json(Post, "/UserSection", new { userId = user, sectionId = id, statusID = 1 });
            Assert.Equal(new[] { id }, await Ids($"/GetSectionsByInstitution/{institution}"));
            Assert.Equal(new[] { id }, await Ids($"/GetSectionsByUser/{user}"));
            Assert.Equal(new[] { user }, await Ids($"/GetStudentsBySectionId/{id}"));

            Assert.Equal("true", await _api.Call(Delete, $"/SectionHeader/{id}"));
            Assert.Equal(id.ToString(), _api.Published($"{institution}_SectionHeader_DELETE"));
            Assert.Equal(2, (int)(await Json(Get, $"/SectionHeader/{id}"))["statusID"]);
            Assert.Empty(await Ids($"/GetSectionsByInstitution/{institution}"));
            Assert.Empty(await Ids($"/GetSectionsByUser/{user}"));
        }

        [Fact]
        public async Task UserSections_PublishToTheSectionsInstitution_AndADeletedOneLeavesTheLookUps()
        {
            var institution = await Create("/Institution", new { name = "School" });
            var section = await Create("/SectionHeader", new { name = "2A", institutionId = institution });
            var user = await Create("/User", new { username = "dario", password = "pw" });
            var userSection = await Json(Post, "/UserSection", new { userId = user, sectionId = section });
            var id = (int)userSection["id"];
            Assert.Contains($"\"UserId\":{user}", _api.Published($"{institution}_UserSection_POST"));
            userSection["statusID"] = 1;
            await Json(Put, "/UserSection", userSection);
            Assert.Contains("\"StatusID\":1", _api.Published($"{institution}_UserSection_PUT"));
            Assert.Contains(id, await Ids("/UserSection"));

            var all = (await Json(Get, "/GetAllUserSections")).AsArray().Single(e => (int)e["userSection"]["id"] == id);
            Assert.Equal("dario", (string)all["user"]["username"]);
            Assert.Equal("2A", (string)all["section"]["name"]);
            Assert.Equal(new[] { user }, await Ids($"/GetStudentsBySectionId/{section}"));

            Assert.Equal("true", await _api.Call(Delete, $"/UserSection/{id}"));
            Assert.Equal(id.ToString(), _api.Published($"{institution}_UserSection_DELETE"));
            Assert.Equal(2, (int)(await Json(Get, $"/UserSection/{id}"))["statusID"]);
            Assert.Empty(await Ids($"/GetStudentsBySectionId/{section}"));
            Assert.Empty(await Ids($"/GetSectionsByUser/{user}"));
        }

        [Fact]
        public async Task UserInstitutions_PostPublishesTheUserToEachOfTheirInstitutions()
        {
            var institutions = new[] { await Create("/Institution", new { name = "A" }), await Create("/Institution", new { name = "B" }) };
            var user = await Create("/User", new { username = "eva", password = "pw" });
            await Json(Post, "/UserInstitutions", new { userId = user, institutionId = institutions[0] });
            var link = await Json(Post, "/UserInstitutions", new { userId = user, institutionId = institutions[1] });
            Assert.All(institutions, i => Assert.Contains("\"Username\":\"eva\"", _api.Published($"{i}_User_POST")));

            var id = (int)link["id"];
            link["institutionId"] = institutions[0];
            await Json(Put, "/UserInstitutions", link);
            Assert.Contains(id, await Ids("/UserInstitutions"));
            Assert.Equal(institutions[0], (int)(await Json(Get, $"/UserInstitutions/{id}"))["institutionId"]);
            Assert.Equal("true", await _api.Call(Delete, $"/UserInstitutions/{id}"));
            await _api.Call(Get, $"/UserInstitutions/{id}", expected: HttpStatusCode.BadRequest);
        }

        [Fact]
        public async Task Errors_AnswerBadRequestWithTheMessage_AndAreLogged()
        {
            File.Delete("log.txt");
            Assert.Equal("Subject 424242 not found", await _api.Call(Get, "/Subject/424242", expected: HttpStatusCode.BadRequest));
            Assert.Contains("Subject 424242 not found", File.ReadAllText("log.txt"));

            // A broker that cannot be reached is logged; the saved topic is still answered 200, so a retry makes no duplicate.
            await Create("/Institution", new { name = "School" });
            Environment.SetEnvironmentVariable("MQTT_HOST", "127.0.0.2");
            try
            {
                var id = await Create("/Topic", new { name = "Unsent" });
                Assert.Equal("Unsent", (string)(await Json(Get, $"/Topic/{id}"))["name"]);
                Assert.Contains("127.0.0.2", File.ReadAllText("log.txt"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MQTT_HOST", "127.0.0.1");
            }
        }
    }
}
