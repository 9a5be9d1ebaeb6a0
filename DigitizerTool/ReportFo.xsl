<?xml version="1.0" encoding="utf-8"?>
<!-- Turns MergeReport.xml (Report.MergeXml) into XSL-FO for the PDF report. -->
<xsl:stylesheet version="1.0"
                xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:fo="http://www.w3.org/1999/XSL/Format">
  <xsl:output method="xml" indent="yes"/>

  <xsl:template match="/">
    <fo:root>
      <fo:layout-master-set>
        <fo:simple-page-master master-name="page" page-height="11in" page-width="8.5in"
                               margin-top="0.6in" margin-bottom="0.6in" margin-left="0.8in" margin-right="0.8in">
          <fo:region-body/>
        </fo:simple-page-master>
      </fo:layout-master-set>
      <fo:page-sequence master-reference="page">
        <fo:flow flow-name="xsl-region-body" font-family="Helvetica" font-size="10pt">
          <fo:block font-size="16pt" font-weight="bold" space-after="4pt">Film Digitizer Report</fo:block>
          <fo:block space-after="12pt"><xsl:value-of select="(//@Subject)[1]"/></fo:block>

          <xsl:call-template name="heading"><xsl:with-param name="text">Contact</xsl:with-param></xsl:call-template>
          <xsl:for-each select="(//ContactInfo)[1]">
            <xsl:call-template name="row"><xsl:with-param name="name">Digitizer SN</xsl:with-param><xsl:with-param name="value" select="DigitizerSN"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Contact</xsl:with-param><xsl:with-param name="value" select="Contact"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Company</xsl:with-param><xsl:with-param name="value" select="Compary"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Phone</xsl:with-param><xsl:with-param name="value" select="Phone"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Address</xsl:with-param><xsl:with-param name="value" select="Address"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Email</xsl:with-param><xsl:with-param name="value" select="Email"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Message</xsl:with-param><xsl:with-param name="value" select="EmailBody"/></xsl:call-template>
          </xsl:for-each>

          <xsl:call-template name="heading"><xsl:with-param name="text">Task</xsl:with-param></xsl:call-template>
          <xsl:for-each select="(//MainFormMessage)[1]">
            <xsl:call-template name="row"><xsl:with-param name="name">Task</xsl:with-param><xsl:with-param name="value" select="MainTask"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Status</xsl:with-param><xsl:with-param name="value" select="Status"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Message</xsl:with-param><xsl:with-param name="value" select="MainMessage"/></xsl:call-template>
            <xsl:for-each select=".//SubMessageList[not(*)] | .//SubMessageList/*">
              <fo:block margin-left="1.6in"><xsl:value-of select="."/></fo:block>
            </xsl:for-each>
          </xsl:for-each>

          <xsl:call-template name="heading"><xsl:with-param name="text">Summary</xsl:with-param></xsl:call-template>
          <xsl:for-each select="//ContactInfo//Summary//line">
            <fo:block font-family="Courier" white-space-collapse="false" linefeed-treatment="ignore"><xsl:value-of select="."/></fo:block>
          </xsl:for-each>

          <xsl:call-template name="heading"><xsl:with-param name="text">System Information</xsl:with-param></xsl:call-template>
          <xsl:for-each select="(//WindowSystemInfo)[1]">
            <xsl:call-template name="row"><xsl:with-param name="name">Platform</xsl:with-param><xsl:with-param name="value" select="WinPlatform"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">OS Version</xsl:with-param><xsl:with-param name="value" select="WinVer"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">STI Version</xsl:with-param><xsl:with-param name="value" select="StiVer"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Tool Version</xsl:with-param><xsl:with-param name="value" select="AppVer"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Date</xsl:with-param><xsl:with-param name="value" select="DateTime"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Device</xsl:with-param><xsl:with-param name="value" select="DeviceDesciption"/></xsl:call-template>
            <xsl:call-template name="row"><xsl:with-param name="name">Bus Speed</xsl:with-param><xsl:with-param name="value" select="DeviceBusSpeed"/></xsl:call-template>
          </xsl:for-each>

          <xsl:call-template name="heading"><xsl:with-param name="text">Digitizer Information</xsl:with-param></xsl:call-template>
          <xsl:for-each select="(//Information)[1]/* | (//Capability)[1]/*">
            <xsl:call-template name="row"><xsl:with-param name="name" select="local-name()"/><xsl:with-param name="value" select="."/></xsl:call-template>
          </xsl:for-each>
        </fo:flow>
      </fo:page-sequence>
    </fo:root>
  </xsl:template>

  <xsl:template name="heading">
    <xsl:param name="text"/>
    <fo:block font-size="12pt" font-weight="bold" space-before="12pt" space-after="4pt"
              border-bottom="0.5pt solid black"><xsl:value-of select="$text"/></fo:block>
  </xsl:template>

  <xsl:template name="row">
    <xsl:param name="name"/>
    <xsl:param name="value"/>
    <fo:list-block provisional-distance-between-starts="1.6in">
      <fo:list-item>
        <fo:list-item-label end-indent="label-end()"><fo:block font-weight="bold"><xsl:value-of select="$name"/></fo:block></fo:list-item-label>
        <fo:list-item-body start-indent="body-start()"><fo:block linefeed-treatment="preserve"><xsl:value-of select="$value"/></fo:block></fo:list-item-body>
      </fo:list-item>
    </fo:list-block>
  </xsl:template>
</xsl:stylesheet>
