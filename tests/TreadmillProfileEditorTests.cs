/*
 * Checks TreadmillProfileEditor against TreadmillService: accepting or rejecting service types by
 * version, identifying the service, forwarding loading notifications, and writing steps then
 * reading back the header or a single step. Each test builds its editor on a new, empty service,
 * so no profile carries between tests.
 */
using System;
using System.Collections.Generic;
using Stubs;
using XDOP;
using XDOP.schemas_galdevia_org.service;
using Xunit;

public class TreadmillProfileEditorTests
{
    private const string Type = "urn:schemas-galdevia-org:service:TreadmillProfileEditor:";

    private static TreadmillProfileEditor Editor(string serviceType = Type + "1") =>
        new TreadmillProfileEditor(new TreadmillService("uuid:treadmill-1", serviceType));

    [Fact]
    public void BindsToTheServiceTypeAtVersionOneOrHigher()
    {
        Assert.Equal(Type + "2", Editor(Type + "2").ServiceType);
    }

    [Theory]
    [InlineData("urn:schemas-galdevia-org:service:Treadmill:1")]
    [InlineData(Type + "x")]
    [InlineData(Type + "0")]
    public void RejectsAnotherTypeOrAnOlderOrUnreadableVersion(string serviceType)
    {
        // The editor constructor itself throws. XDOPAPIException puts its error code into the
        // message, so the code 1062 is checked through the text.
        var error = Assert.Throws<XDOPAPIException>(() => Editor(serviceType));
        Assert.Contains("1062", error.Message);
    }

    [Fact]
    public void IdentifiesTheServiceMatchingTypeWithoutVersion()
    {
        var editor = Editor();
        Assert.Equal(Type + "1", editor.ServiceType);
        Assert.Equal("uuid:treadmill-1", editor.ServiceId);
        // Only the type without its version is compared, so version 5 matches a service bound at
        // version 1.
        Assert.True(editor.IsServiceOfType(Type + "5"));
        Assert.False(editor.IsServiceOfType(""));
        Assert.False(editor.IsServiceOfType("TreadmillProfileEditor"));
        Assert.False(editor.IsServiceOfType("urn:schemas-galdevia-org:service:Treadmill:1"));
    }

    [Fact]
    public void LoadsTheServiceForwardingItsNotifications()
    {
        var editor = Editor();
        var notifications = new List<(string, bool)>();
        editor.ServiceLoading += (serviceId, startLoading) => notifications.Add((serviceId, startLoading));
        Assert.False(editor.ServiceLoaded);
        editor.LoadService();
        Assert.True(editor.ServiceLoaded);
        // TreadmillService raises the start notification before it sets ServiceLoaded and the end
        // notification after, so true must come before false.
        Assert.Equal(new[] { ("uuid:treadmill-1", true), ("uuid:treadmill-1", false) }, notifications);
    }

    [Fact]
    public void GetsTheHeaderOfTheStepsWritten()
    {
        var editor = Editor();
        editor.WriteUserProfileStep(1, 0, 2, 60, 4.0f, 1, 0.5f);
        editor.WriteUserProfileStep(1, 1, 0, 120, 8.5f, 2, 3.0f);
        byte steps = 0, intervalType = 0;
        ushort intervalSum = 0;
        float maxSpeed = 0, maxGrade = 0;
        editor.GetProfileHeader(TreadmillService.UserProfileType, 1, ref steps, ref intervalType, ref intervalSum, ref maxSpeed, ref maxGrade);
        // Step 0 has intervalType 2 and interval 60; step 1 has interval 120, speed 8.5 and grade
        // 3.0. The header takes intervalType from the lowest step (2), sums 60 + 120 = 180 and
        // keeps the maxima 8.5 and 3.0.
        Assert.Equal((2, 2, 180, 8.5f, 3.0f), (steps, intervalType, intervalSum, maxSpeed, maxGrade));
    }

    [Fact]
    public void ReadsBackTheStepWritten()
    {
        var editor = Editor();
        editor.WriteUserProfileStep(3, 4, 1, 90, 6.5f, 2, 1.5f);
        byte intervalType = 0, accelIndex = 0;
        ushort interval = 0;
        float speed = 0, grade = 0;
        // Writing always files the step under UserProfileType, so reading profile 3, step 4 of
        // that type finds it.
        editor.ReadProfileStep(TreadmillService.UserProfileType, 3, 4, ref intervalType, ref interval, ref speed, ref accelIndex, ref grade);
        Assert.Equal((1, 90, 6.5f, 2, 1.5f), (intervalType, interval, speed, accelIndex, grade));
    }

    [Fact]
    public void ReadingAStepNeverWrittenThrowsTheOutArgumentMessage()
    {
        byte intervalType = 0, accelIndex = 0;
        ushort interval = 0;
        float speed = 0, grade = 0;
        // Assert.Throws matches the exact type, so the editor must throw a plain Exception. The
        // service leaves outArgs empty for a profile never written.
        var error = Assert.Throws<Exception>(() => Editor().ReadProfileStep(TreadmillService.UserProfileType, 1, 0, ref intervalType, ref interval, ref speed, ref accelIndex, ref grade));
        Assert.Equal("An out argument couldn't be mapped, action was: ReadProfileStep, Argument: intervalType", error.Message);
    }
}
